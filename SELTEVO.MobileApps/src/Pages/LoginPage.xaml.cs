/*
 * Code-behind for a Shell subclass whose content is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : Shell
    {
        public LoginPage()
        {
            // Builds the XAML-declared tree; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
