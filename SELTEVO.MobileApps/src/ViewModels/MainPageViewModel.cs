/*
 * Runs the main screen after login. It owns the child view models for receipts and payment, the
 * title and account settings, keeps a new-message badge in step with user settings, and exposes
 * commands to open push notifications and to exit. Load fetches the user's data and fills the
 * child views. In parallel, Load re-sends the push device id when settings mark it as changed.
 * SetState passes one loading or normal state to this model and its three children, so they switch
 * together.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private int newMessageCount;
        private CustomTitleViewModel customTitleViewModel;
        private ReceiptAndPayViewModel receiptAndPayViewModel;
        private AccountSettingsViewModel accountSettingsViewModel;
        private readonly LoginService loginService;
        private readonly Api api;
        private readonly AccountService accountService;
        private readonly StartingAction startingAction;
        private readonly UserSettings userSettings;
        private AppealsViewModel appealsViewModel;
        private ICommand showPushNotifications;
        public ICommand exit;

        public MainPageViewModel(LoginService loginService, Api api, AccountService accountService, StartingAction startingAction, UserSettings userSettings)
        {
            // Receives Load as a callback, so the receipts view can trigger a full reload of this
            // screen.
            ReceiptAndPayViewModel = new ReceiptAndPayViewModel(api, Load);
            CustomTitleViewModel = new CustomTitleViewModel(loginService);
            AccountSettingsViewModel = new AccountSettingsViewModel(api, loginService, accountService);
            this.loginService = loginService;
            this.api = api;
            this.accountService = accountService;
            this.startingAction = startingAction;
            this.userSettings = userSettings;
            NewMessageCount = userSettings.NewMessageCount.Get();
            // Keeps the badge current: later count changes raised through user settings update
            // NewMessageCount and so the bound views.
            userSettings.SubscribeToNewMessageCountChenge((sender, count) =>
            {
                NewMessageCount = count;
            });
        }

        public int NewMessageCount 
        { 
            get => newMessageCount;
            set => SetProperty(ref newMessageCount, value); 
        }

        public CustomTitleViewModel CustomTitleViewModel
        {
            get => customTitleViewModel;
            set => SetProperty(ref customTitleViewModel, value);
        }

        public ReceiptAndPayViewModel ReceiptAndPayViewModel
        {
            get => receiptAndPayViewModel;
            set => SetProperty(ref receiptAndPayViewModel, value);
        }

        public AccountSettingsViewModel AccountSettingsViewModel
        {
            get => accountSettingsViewModel;
            set => SetProperty(ref accountSettingsViewModel, value);
        }

        public AppealsViewModel AppealsViewModel
        {
            get => appealsViewModel;
            set => SetProperty(ref appealsViewModel, value); 
        }

        public ICommand ShowPushNotifications => showPushNotifications ??= new Command(async () =>
        {
            var hubFuctory = Xamarin.Forms.Application.Current.GetService<PushNotificationsHubFuctory>();
            var viewModel = Xamarin.Forms.Application.Current.GetService<PushNotificationsViewModel>();
            await Navigator.ToPage(new PushNotificationsView() { BindingContext = viewModel }, true);
            // The page is shown first, then loaded with the stored count, which is read before the
            // reset below.
            await viewModel.Load(userSettings.NewMessageCount.Get());
            // Zeroes the stored count only after the load has used it, then clears shown
            // notifications if a notification manager is registered.
            userSettings.SetNewMessageCount(this, 0);
            Xamarin.Forms.Application.Current.GetService<INotificationManager>()?.CancelAll();
        });

        public ICommand Exit => exit ??= new Command(async () =>
        {
            // Gives the login service a callback that logs out on the server under the global
            // loading indicator.
            await loginService.Exit(async () =>
            {
                await GlobalLoadingAction<object>(new CancellationTokenSource(), async (token) =>
                {
                    await api.Logout(token);
                    return null;
                });
            });
        });

        private void SetState(States state)
        {
            State = state;
            CustomTitleViewModel.State = state;
            ReceiptAndPayViewModel.State = state;
            AccountSettingsViewModel.State = state;
        }

        public async Task Load()
        {
            var tokenSource = new CancellationTokenSource();
            // Both branches run at once and share one token source; Load completes when both have
            // finished.
            await Task.WhenAll(
                LoadingAction<string>(tokenSource, async (token) =>
                {
                    SetState(States.Loading);
                    await loginService.LoadData(token);
                    // Appeals are rebuilt after LoadData, so they see the freshly loaded personal
                    // accounts.
                    AppealsViewModel = new AppealsViewModel(accountService.PersonalAccountsViewModel, api, userSettings);
                    await ReceiptAndPayViewModel.Load(accountService.PersonalAccountsViewModel.Accounts, loginService, startingAction);
                    SetState(States.Normal);
                    return null;
                }), Task.Run(async () =>
                {
                    try
                    {
                        if (userSettings.PushDiviceIdChenged.Get() is true)
                        {
                            // The changed flag is cleared only when the server reports success. A
                            // false result or an exception leaves it set, so the id is sent again
                            // on the next Load. Exceptions are swallowed here, so this branch
                            // cannot fail the data load.
                            if (await api.SetPushDiviceId(tokenSource.Token, userSettings.PushDiviceId.Get()))
                                userSettings.PushDiviceIdChenged.Set(false);
                        }
                    }
                    catch
                    {
                    }
                }));
        }
    }
}
