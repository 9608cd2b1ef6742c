/*
 * Page hosting web content that forwards each navigation event to its binding context when that
 * context implements IWebViewModel.
 */
using SELTEVO.MobileApps.ViewModels.PayguideWeb;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView : ExtendedContentPage
    {
        #region * Constructors *

        public WebView()
        {
            InitializeComponent();
        }

        #endregion

        #region * Helpers methods *

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Any other or null BindingContext makes this a no-op, so the navigation continues
            // untouched.
            if ((BindingContext is IWebViewModel model))
                model.Navigating(sender, e);
        }

        #endregion
    }
}
