/*
 * Keeps a user's linked accounts, each wrapped in a UserPersonalAccountViewModel that carries a
 * detach callback, together with a selected LinkedAccount. SetAccounts replaces the list and
 * resets Selected to the first account, or to null when there is none. The Accounts setter raises
 * a change notification and starts every OnAccountsChange handler. Detaching closes the modal
 * page, calls DetachAccount, reloads the linked accounts and rebuilds the list, and only then
 * shows the result message.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PersonalAccountsModel
    {
        public LinkedAccount Selected { get; set; }

        public LinkedAccount[] Accounts { get; private set; }

        public PersonalAccountsModel(LinkedAccount selected, LinkedAccount[] accounts)
        {
            Selected = selected;
            Accounts = accounts;
        }
    }

    public class PersonalAccountsViewModel:BaseViewModel
    {
        private LinkedAccount selected;
        private readonly Api api;
        private UserPersonalAccountViewModel[] accounts;
        private ICommand lickAccount;

        public PersonalAccountsViewModel(IEnumerable<LinkedAccount> lincedAccounts, Api api)
        {
            this.api = api;
            SetAccounts(lincedAccounts);
        }

        public LinkedAccount Selected {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// Handlers return a Task, so the setter calls each one separately through
        /// GetInvocationList instead of raising the event once.
        /// </summary>
        public event Func<object, EventArgs, Task> OnAccountsChange;

        public void SetAccounts(IEnumerable<LinkedAccount> lincedAccounts)
        {
            // ToArray creates the wrappers immediately, once for each account. The input is
            // enumerated twice, here and by FirstOrDefault below.
            var models = lincedAccounts.Select(a => new UserPersonalAccountViewModel(api, a, DetachAccountAction));
            Accounts =  models.ToArray();
            Selected = lincedAccounts.FirstOrDefault();
        }

        private async Task DetachAccountAction(UserPersonalAccountViewModel account)
        {
            // The modal page closes before the request starts.
            await Navigator.PopModalAsync(true);

            await GlobalLoadingAction(new CancellationTokenSource(), async (token) =>
            {
                var req = new PersonalAccountReqest { OccId = account.OccId };

                var result = await api.DetachAccount(token, req);

                var accounts = await api.GetLinkedAccounts(token);

                // The list is rebuilt inside the loading step, so it is already current when the
                // result message appears.
                SetAccounts(accounts);

                return result;
            },async (result) =>
            {
                await Navigator.InfoMessage(result);
            });
        }

        public UserPersonalAccountViewModel[] Accounts
        {
            get => accounts;
            set
            {
                accounts = value;
                OnPropertyChanged(nameof(Accounts));

                // Each handler runs synchronously up to its first await. With no subscribers,
                // tasks is null and nothing is started.
                var tasks= OnAccountsChange?.GetInvocationList()?.Select(invocation => ((Func<object, EventArgs, Task>)invocation)(this, EventArgs.Empty));
                if(tasks != null)
                    Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// The command is created on first read and reused after that.
        /// </summary>
        public ICommand LickAccount => lickAccount??(lickAccount = new Command(async () =>
        {
           
        }));
    }
}
