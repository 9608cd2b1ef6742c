/*
 * Declares a XAML-compiled page whose constructor only builds the controls defined in its markup.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppendAccountView : ExtendedContentPage
    {
        public AppendAccountView()
        {
            // Without this call the markup is never loaded and the page shows nothing.
            InitializeComponent();
        }
    }
}
