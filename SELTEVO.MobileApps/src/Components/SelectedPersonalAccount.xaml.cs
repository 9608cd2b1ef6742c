/*
 * Binds this view to the personal-accounts view model held by the application's AccountService, so
 * its XAML bindings read from that shared model.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectedPersonalAccount : ContentView
    {

        public SelectedPersonalAccount()
        {
            InitializeComponent();

            // Relies on Application.Current already existing when this view is built.
            var accountService = Application.Current.GetService<AccountService>();
            this.BindingContext = accountService.PersonalAccountsViewModel;
        }

    }
}
