/*
 * Xamarin.Forms page built from its compiled XAML that keeps the device back button from leaving
 * it.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginByPinCodeView : ContentPage
    {
        public LoginByPinCodeView()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is not popped.
            return true;
        }
    }
}
