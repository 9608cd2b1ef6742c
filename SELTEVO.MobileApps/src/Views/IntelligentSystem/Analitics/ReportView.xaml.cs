/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML and built when the page is
 * constructed.
 */
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.Analitics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportView : ExtendedContentPage
    {
        public ReportView()
        {
            // Creates the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
