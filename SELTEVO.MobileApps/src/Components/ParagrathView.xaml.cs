/*
 * Code-behind for a Xamarin.Forms view whose compiled XAML layout loads in the constructor.
 */
using SELTEVO.MobileApps.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParagrathView : ContentView
	{
		public ParagrathView ()
		{
			InitializeComponent ();
		}
	}
}
