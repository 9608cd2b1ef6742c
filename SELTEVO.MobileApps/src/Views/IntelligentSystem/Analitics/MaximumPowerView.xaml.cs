/*
 * Backs a XAML-compiled page derived from ExtendedContentPage, whose constructor only builds the
 * layout declared in markup.
 */
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.Analitics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaximumPowerView : ExtendedContentPage
    {
        public MaximumPowerView()
        {
            // Builds the markup-defined element tree; named XAML elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
