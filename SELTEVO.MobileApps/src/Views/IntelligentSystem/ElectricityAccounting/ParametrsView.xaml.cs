/*
 * Code-behind for a XAML page compiled at build time, adding nothing beyond ExtendedContentPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem.ElectricityAccounting;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ParametrsView : ExtendedContentPage
{
    public ParametrsView()
    {
        // Builds the XAML-declared controls; they stay unset until this call.
        InitializeComponent();
    }
}
