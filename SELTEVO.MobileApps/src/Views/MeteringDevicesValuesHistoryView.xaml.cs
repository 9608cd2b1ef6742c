/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeteringDevicesValuesHistoryView : ExtendedContentPage
    {
        public MeteringDevicesValuesHistoryView()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            this.InitializeComponent();
        }
    }
}
