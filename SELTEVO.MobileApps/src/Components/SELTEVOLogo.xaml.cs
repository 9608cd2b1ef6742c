/*
 * Code-behind for a content view whose layout is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;


namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SELTEVOLogo : ContentView
    {
        public SELTEVOLogo()
        {
            // Builds the XAML-declared children.
            InitializeComponent();
        }
    }
}
