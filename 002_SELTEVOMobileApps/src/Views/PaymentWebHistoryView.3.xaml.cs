using SELTEVO.MobileApps.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentWebHistoryView : ExtendedContentPage
	{
	}
}
