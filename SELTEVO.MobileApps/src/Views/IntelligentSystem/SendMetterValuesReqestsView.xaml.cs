/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that only builds its markup-defined controls
 * when constructed.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMetterValuesReqestsView : ExtendedContentPage
    {
        public SendMetterValuesReqestsView()
        {
            // Creates the controls declared in XAML, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
