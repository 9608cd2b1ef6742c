/*
 * Defines a Xamarin.Forms Shell whose layout comes from its build-time compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverryPasswordTokenInputPage : Shell
    {
        public RecoverryPasswordTokenInputPage()
        {
            // Builds the XAML-declared content; without this call the shell would show none of it.
            InitializeComponent();
        }
    }
}
