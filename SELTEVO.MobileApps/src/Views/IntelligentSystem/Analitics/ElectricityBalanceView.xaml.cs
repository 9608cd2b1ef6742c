/*
 * Xamarin.Forms page code-behind whose layout is compiled from XAML; the constructor only loads
 * that markup.
 */
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.Analitics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricityBalanceView : ExtendedContentPage
    {
        public ElectricityBalanceView()
        {
            // Builds the XAML-defined elements, so it must run before any code that uses them.
            InitializeComponent();
        }
    }
}
