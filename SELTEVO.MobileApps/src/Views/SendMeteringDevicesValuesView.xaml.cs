/*
 * Code-behind for a XAML page built on ExtendedContentPage; its constructor only loads the page's
 * compiled markup.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMeteringDevicesValuesView : ExtendedContentPage
    {
        public SendMeteringDevicesValuesView()
        {
            // Creates the controls declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
