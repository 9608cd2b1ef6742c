/*
 * Backs the account settings screen with commands for deleting the account, changing the phone
 * number, setting up recurring payments, setting payment emailing and logging out. Each command is
 * created on the first read of its property and kept in a field, so bindings always get the same
 * instance. The settings commands push a page bound to a new child view model and only then call
 * its Load, so the page shows while its data is fetched. Deletion goes through a yes/no message
 * and a confirmation step, then calls the API under GlobalLoadingAction, and ends with the
 * server's message, whose OK button logs the user out.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class AccountSettingsViewModel : BaseViewModel
    {
        private readonly Api api;
        private readonly LoginService loginService;
        private readonly AccountService accountService;

        /// <summary>
        /// The API client and account service are passed on to the child view models; the login
        /// service is used by the delete and exit flows.
        /// </summary>
        public AccountSettingsViewModel(Api api, LoginService loginService, AccountService accountService)
        {
            this.api = api;
            this.loginService = loginService;
            this.accountService = accountService;
        }

        private ICommand deletePersonalAccount;

        public ICommand DeletePersonalAccount
        {
            get
            {
                async Task Action()
                {
                    // Yes hands the real deletion method to Navigator.ConfirmationAction rather
                    // than running it directly, and No carries no action.
                    async Task Confirm() => await Navigator.ConfirmationAction(OnAcsectDeletePersonalAccount);

                    var buttons = new MessagePageButton[]
                    {
                        MessagePageButton.Yes(Confirm),
                        MessagePageButton.No()
                    };

                    await Navigator.MessagePage("Удаление аккаунта", "Вы действительно хотите удалить аккаунт?", buttons);
                }

                // Created once; later reads return the cached Command.
                return deletePersonalAccount ??= new Command(async () => await Action());
            }
        }

        /// <summary>
        /// Runs the deletion request with a new cancellation source. On a result, the message text
        /// comes from the server, and logout happens only when the user presses OK in that message.
        /// </summary>
        private async Task OnAcsectDeletePersonalAccount()
        {
            async Task ExitAction()
            {
                loginService.Logout();
            }

            async Task<DeleteLinkedAccountResult> Action(CancellationToken token)
            {
                return await api.DeleteLinkedAccount(token, 0, true);
            }

            async void Sucsess(DeleteLinkedAccountResult result)
            {
                var buttons = new[]
                {
                    MessagePageButton.Ok(ExitAction)
                };

                await Navigator.MessagePage("Отсоединение лицевого счета", result.Message, buttons);
            }

            await GlobalLoadingAction(new CancellationTokenSource(), Action, Sucsess);
        }


        private ICommand chengePhoneNumber;

        public ICommand ChengePhoneNumber
        {
            get
            {
                async Task ChengePhoneNumberMethod()
                {
                    // A new view model on each tap, so every visit starts from fresh state.
                    var setingsViewModel = new SetPhoneNumberViewModel(api);

                    await Navigator.ToPage(new SetPhoneNumberView()
                    {
                        BindingContext = setingsViewModel
                    }, true);

                    // Called after navigation has finished, so the page is already on screen when
                    // loading starts.
                    await setingsViewModel.Load();
                }

                return chengePhoneNumber ?? (chengePhoneNumber = new Command(async () => await ChengePhoneNumberMethod()));
            }
        }

        private ICommand setUsePaument;

        public ICommand SetUsePaument
        {
            get
            {
                async Task SetUsePaumentMethod()
                {
                    var setingsViewModel = new UseRecurentPaymentsViewModel(api);

                    await Navigator.ToPage(new UseRecurentPaymentsView()
                    {
                        BindingContext = setingsViewModel
                    }, true);

                    await setingsViewModel.Load();
                }

                return setUsePaument ?? (setUsePaument = new Command(async () => await SetUsePaumentMethod()));
            }
        }

        private ICommand chengePaymentEmailing;

        public ICommand ChengePaymentEmailing
        {
            get
            {
                async Task ChengePaymentEmailingMethod()
                {
                    // Gets the account list held by the account service's personal accounts view
                    // model, since payment emailing is set per account.
                    var setingsViewModel = new PaymentEmailingViewModel(api, accountService.PersonalAccountsViewModel.Accounts);

                    await Navigator.ToPage(new Views.PaymentEmailing()
                    {
                        BindingContext = setingsViewModel
                    }, true);

                    await setingsViewModel.Load();
                }

                return chengePaymentEmailing ?? (chengePaymentEmailing = new Command(async () => await ChengePaymentEmailingMethod()));
            }
        }

        public ICommand exit;

        public ICommand Exit
        {
            get
            {
                async Task ExitMethod()
                {
                    // The logout request is passed to loginService.Exit as a callback, so that
                    // service decides whether and when it runs. Its result is not used, which is
                    // why the lambda returns default(object).
                    await loginService.Exit(async () =>
                    {
                        await GlobalLoadingAction(new CancellationTokenSource(), async (token) =>
                        {
                            await api.Logout(token);
                            return default(object);
                        });
                    });
                }

                return exit ?? (exit = new Command(async () => await ExitMethod()));
            }
        }
    }
}
