/*
 * Code-behind for a XAML page based on ExtendedContentPage, whose markup is compiled ahead of time
 * and loaded at construction.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ApiClasses.Piramida;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ExtendedContentPage
    {
        public ProfileView()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
