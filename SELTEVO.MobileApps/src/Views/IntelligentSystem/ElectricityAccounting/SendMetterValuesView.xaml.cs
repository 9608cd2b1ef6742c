/*
 * Code-behind for a Xamarin.Forms page with compiled XAML, adding no logic beyond loading that
 * layout.
 */
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendMetterValuesView : ExtendedContentPage
	{
		public SendMetterValuesView()
		{
			// Named XAML elements stay unset until this call builds them.
			InitializeComponent();
		}
	}
}
