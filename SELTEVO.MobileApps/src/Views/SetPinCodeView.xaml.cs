/*
 * Builds the page from compiled XAML and keeps the hardware back button from leaving it.
 */
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPinCodeView : ExtendedContentPage
    {
        public SetPinCodeView()
		{
			InitializeComponent();
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the press as handled, so Xamarin.Forms does not pop this page.
			return true;
		}
	}
}
