/*
 * Code-behind for a XAML-defined page whose constructor only builds the compiled layout.
 */
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views.IntelligentSystem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectricityAccountingView : ExtendedContentPage
    {
        public ElectricityAccountingView()
        {
            // Creates the XAML-declared elements; code that uses them must run after this call.
            InitializeComponent();
        }
    }
}
