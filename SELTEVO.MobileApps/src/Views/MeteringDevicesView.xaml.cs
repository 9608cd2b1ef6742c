/*
 * Shows a Xamarin.Forms page for metering devices: it builds its compiled XAML, then binds a view
 * model made from the personal accounts held by the app's account service.
 */
namespace SELTEVO.MobileApps.Views
{
    using SELTEVO.MobileApps.ViewModels;
    using SELTEVO.MobileApps.Services;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeteringDevicesView : ExtendedContentPage
    {
        public MeteringDevicesView()
        {
            this.InitializeComponent();

            // Accounts come from the service registered on the running Application, not from
            // constructor arguments.
            var accounts = Application.Current.GetService<AccountService>().PersonalAccountsViewModel.Accounts;

            this.BindingContext = new MeteringDevicesViewModel(accounts);
        }
    }
}
