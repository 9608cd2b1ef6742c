/*
 * Compiled-XAML Xamarin.Forms page that loads its layout when constructed and ignores the hardware
 * back button.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationActionView : ContentPage
    {
        public ConfirmationActionView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does not pop this
            // page.
            return true;
        }
    }
}
