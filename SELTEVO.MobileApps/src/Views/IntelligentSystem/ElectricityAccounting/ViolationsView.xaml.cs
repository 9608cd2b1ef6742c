/*
 * Code-behind for a XAML-compiled page derived from ExtendedContentPage; its constructor only
 * loads the page's markup.
 */
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViolationsView : ExtendedContentPage
    {
        public ViolationsView()
        {
            // Creates the controls declared in the page's XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
