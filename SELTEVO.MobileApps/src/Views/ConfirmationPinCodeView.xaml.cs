/*
 * Page code-behind that builds its XAML layout and blocks hardware back navigation.
 */
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPinCodeView : ExtendedContentPage
    {
        public ConfirmationPinCodeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the page stays open.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
