/*
 * Holds the user's personal accounts and the one currently picked, and raises change notifications
 * for both. Nothing here selects an account, so CurrentAccount stays null until it is set from
 * outside.
 */
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MeteringDevicesViewModel : BaseViewModel
    {
        private UserPersonalAccountViewModel currentAccount;
        private UserPersonalAccountViewModel[] accounts;

        public MeteringDevicesViewModel(UserPersonalAccountViewModel[] accounts)
        {
            Accounts = accounts;
        }

        public UserPersonalAccountViewModel CurrentAccount
        {
            get => currentAccount;
            set => SetProperty(ref currentAccount, value);    
        }
        public UserPersonalAccountViewModel[] Accounts
        {
            get => accounts;
            set => SetProperty(ref accounts, value);
        }
    }
}
