/*
 * Code-behind for a Shell-derived XAML page whose constructor loads its build-time-compiled
 * markup.
 */
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginByPinCodePage : Shell
    {
        public LoginByPinCodePage()
        {
            // Creates the elements declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
