/*
 * Shell page that only loads its XAML layout, adding no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingPage : Shell
	{
		public LoadingPage ()
		{
			InitializeComponent ();
		}
	}
}
