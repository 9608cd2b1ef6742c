using System;
using System.Threading;
using System.Threading.Tasks;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;

namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// Starts and ends the user's session: login by e-mail or by the stored token, loading the
    /// accounts, and logout back to the login page.
    /// </summary>
    public class LoginService
    {
        private readonly Api api;
        private readonly UserSettings userSettings;
        private readonly PinCodeStorage pinCodeStorage;
        private readonly AccountService accountService;
        private readonly NatinveFunctions natinveFunctions;
        private readonly INotificationManager notificationManager;

        public LoginService(Api api, UserSettings userSettings, PinCodeStorage pinCodeStorage, AccountService accountService,
            NatinveFunctions natinveFunctions, INotificationManager notificationManager)
        {
            this.api = api;
            this.userSettings = userSettings;
            this.pinCodeStorage = pinCodeStorage;
            this.accountService = accountService;
            this.natinveFunctions = natinveFunctions;
            this.notificationManager = notificationManager;
        }

        /// <summary>
        /// Attempts to open the main page since the last successful load.
        /// </summary>
        public int ReloadNumber { get; set; }

        /// <summary>
        /// Api keeps the received token in UserSettings.AuthToken.
        /// </summary>
        public async Task LoginByEmail(CancellationToken token, string email, string password)
        {
            await api.LoginSELTEVO(token, new LoginReqest { Email = email, Password = password });
            App.WasEntered = true;
        }

        /// <summary>
        /// Renews the stored token. Without a stored token, or when the server refuses it, the
        /// stored token is dropped and NoBearerAuthorizationException leads to the login page.
        /// </summary>
        public async Task LoginByRefreshToken(CancellationToken token)
        {
            if (await userSettings.AuthToken.Get() == null)
                throw new NoBearerAuthorizationException();
            try
            {
                await api.Refresh(token);
            }
            catch (AuthorizationException)
            {
                userSettings.AuthToken.Remove();
                throw new NoBearerAuthorizationException();
            }
        }

        public async Task LoadData(CancellationToken token)
        {
            var accounts = await api.GetLinkedAccounts(token);
            if (accountService.PersonalAccountsViewModel == null)
                accountService.PersonalAccountsViewModel = new PersonalAccountsViewModel(accounts, api);
            else
                accountService.PersonalAccountsViewModel.SetAccounts(accounts);
        }

        /// <summary>
        /// Asks the user; on "Да" runs serverLogout and then ends the session here.
        /// </summary>
        public async Task Exit(Func<Task> serverLogout)
        {
            await Navigator.MessagePage("Выход", "Вы действительно хотите выйти?",
                MessagePageButton.Yes(async () =>
                {
                    await serverLogout();
                    Logout();
                }),
                MessagePageButton.No());
        }

        /// <summary>
        /// Ends the session on this device: the token, the PIN code and the background pulling of
        /// push messages are dropped, and the login page opens.
        /// </summary>
        public void Logout()
        {
            userSettings.AuthToken.Remove();
            _ = pinCodeStorage.Clear();
            userSettings.WasLogin.Set(false);
            userSettings.TakePushMessages.Set(false);
            natinveFunctions.NotificationService.Stop();
            notificationManager.CancelAll();
            App.WasEntered = false;
            ReloadNumber = 0;
            Navigator.LoginPage(LoginStates.DefaultLoginPage);
        }

        public void Quit() => Navigator.Quit();
    }
}
