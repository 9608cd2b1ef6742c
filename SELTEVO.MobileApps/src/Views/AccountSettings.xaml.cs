/*
 * Code-behind for a XAML page compiled at build time; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELTEVO.MobileApps.ViewModels;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountSettings : ContentPage
    {
        public AccountSettings()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
