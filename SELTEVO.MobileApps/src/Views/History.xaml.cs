/*
 * Code-behind for a XAML page that only builds its markup-defined layout when constructed.
 */
using SELTEVO.MobileApps.ViewModels;
using OneSignalSDK.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class History: ExtendedContentPage
    {
        public History()
        {
            // Builds the compiled XAML content; the page's named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
