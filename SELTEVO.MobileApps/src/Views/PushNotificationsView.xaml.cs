/*
 * Code-behind for a XAML-compiled page; its constructor only loads the markup-defined content.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PushNotificationsView : ExtendedContentPage
	{
		public PushNotificationsView()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
