/*
 * Code-behind for a XAML page derived from ExtendedContentPage; the constructor only loads the
 * markup, which is compiled at build time.
 */
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.Analitics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsView : ExtendedContentPage
    {
        public ReportsView()
        {
            // Builds the page's controls from its XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
