/*
 * Code-behind for a XAML-compiled content page that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModalPage : ContentPage
	{
		public ModalPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
