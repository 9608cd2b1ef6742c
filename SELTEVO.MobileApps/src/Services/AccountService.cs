/*
 * Keeps the shared personal-accounts view model and the current login state as plain settable
 * properties.
 */
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Services
{
    public class AccountService
    {
        public PersonalAccountsViewModel PersonalAccountsViewModel { get; set; }
        public LoginStates CurrentLoginState { get; set; }
    }
}
