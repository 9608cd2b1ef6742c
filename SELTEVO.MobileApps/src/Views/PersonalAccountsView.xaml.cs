/*
 * Builds the personal accounts page and binds its XAML to the personal accounts view model exposed
 * by the application's AccountService.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalAccountsView : ExtendedContentPage
    {
        public PersonalAccountsView()
        {
            InitializeComponent();

            AccountService accountService = Extentions.GetService<AccountService>(Application.Current);

            // The view model comes from the service rather than being created here, so the page
            // shows whatever instance that service holds.
            BindingContext = accountService.PersonalAccountsViewModel;
        }
    }
}
