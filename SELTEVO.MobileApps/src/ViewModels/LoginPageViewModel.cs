/*
 * Holds the services the login screens share and hands out one child view model per screen. Each
 * child is built on its first read and reused after that, so every binding to a property sees the
 * same instance and keeps its entered state.
 */
using SELTEVO.MobileApps.Services;
using System;

namespace SELTEVO.MobileApps.ViewModels
{
    internal class LoginPageViewModel : BaseViewModel
    {
        private readonly Api api;
        private readonly LoginService loginService;
        private readonly AccountService accountService;
        private readonly UserSettings userSettings;
        private readonly PinCodeStorage pinCodeStorage;
        private LoginViewModel loginViewModel;
        private RegistrationPageViewModel registrationPageViewModel;
        private LoginByPinCodeViewModel loginByPinCodeViewModel;
        private RecoverryPasswordTokenInputViewModel recoverryPasswordTokenInputViewModel;

        public LoginPageViewModel(Api api, LoginService loginService, AccountService accountService, UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            this.api = api;
            this.loginService = loginService;
            this.accountService = accountService;
            this.userSettings = userSettings;
            this.pinCodeStorage = pinCodeStorage;
        }

        /// <summary>
        /// Gives the email login the same PIN storage the PIN view model checks against; the email
        /// login passes it on to the PIN setup page.
        /// </summary>
        public LoginViewModel LoginViewModel => loginViewModel ??= new LoginViewModel(loginService, userSettings, pinCodeStorage);

        public RegistrationPageViewModel RegistrationPageViewModel => registrationPageViewModel ??= new RegistrationPageViewModel(api);

        /// <summary>
        /// On an accepted PIN, the callback builds a fresh ReloginViewModel from the stored
        /// settings and the login service, then awaits its Load.
        /// </summary>
        public LoginByPinCodeViewModel LoginByPinCodeViewModel => loginByPinCodeViewModel ??= new LoginByPinCodeViewModel(loginService, userSettings, pinCodeStorage, async () =>
        {
            var viewModel = new ReloginViewModel(userSettings, loginService);
            await viewModel.Load();
        });
        public RecoverryPasswordTokenInputViewModel RecoverryPasswordTokenInputViewModel => recoverryPasswordTokenInputViewModel ??= new RecoverryPasswordTokenInputViewModel(api, userSettings);
    }
}
