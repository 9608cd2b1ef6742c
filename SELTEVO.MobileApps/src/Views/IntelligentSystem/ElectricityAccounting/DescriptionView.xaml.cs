/*
 * Code-behind for a page whose XAML is compiled at build time; it adds nothing beyond loading that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescriptionView : ExtendedContentPage
    {
        public DescriptionView()
        {
            // Builds the controls declared in the XAML, so it must run before any of them is
            // touched.
            InitializeComponent();
        }
    }
}
