/*
 * Builds one appeal form per personal account, all sharing one API client and one UserSettings.
 */
using SELTEVO.MobileApps.Services;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels
{
    public class AppealsViewModel : BaseViewModel
    {
        public IEnumerable<AppealViewModel> Accounts { get; set; }

        public AppealsViewModel(PersonalAccountsViewModel personalAccounts, Api api, UserSettings userSettings)
        {
            // ToArray keeps the created forms, so enumerating again does not rebuild them and lose
            // entered data.
            Accounts = personalAccounts.Accounts.Select(a => new AppealViewModel(api, a, userSettings)).ToArray();
        }
    }
}
