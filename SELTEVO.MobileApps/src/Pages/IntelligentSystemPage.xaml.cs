/*
 * Shell page whose hardware back button goes to the main page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IntelligentSystemPage : Shell
	{
		public IntelligentSystemPage ()
		{
			InitializeComponent ();
		}

        protected override bool OnBackButtonPressed()
        {
            // Wait blocks until the navigation task completes, and returning true stops the
            // default back handling.
            Navigator.MainPage().Wait();
            return true;
        }
    }
}
