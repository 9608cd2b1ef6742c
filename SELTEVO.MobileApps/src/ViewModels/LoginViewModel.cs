/*
 * Drives email and password sign-in. The email is saved to user settings and read back from them,
 * while the password lives only in the request object. The login command checks both fields before
 * calling the login service. A successful login marks the user as having logged in and moves on to
 * setting a PIN. The other two commands only navigate, to registration or to password recovery.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Services;
using System;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly LoginService loginService;
        private readonly UserSettings userSettings;
        private LoginReqest loginReqest;
        private ICommand loginCommand;
        private ICommand registrationCommand;
        private ICommand recoverryPassword;


        public string EMail
        {
            // While the request's email is null, each read tries the saved value, so the field
            // comes up prefilled; after that, reads stay with the request.
            get => loginReqest.Email ??= userSettings.Email.Get();
            set
            {
                loginReqest.Email = value;
                userSettings.Email.Set(value);
            }
        }

        public string Password
        {
            get => loginReqest.Password;
            set => loginReqest.Password = value;
        }

        public ICommand LoginCommand => loginCommand;

        public ICommand RegistrationCommand => registrationCommand;

        public ICommand RecoverryPassword => recoverryPassword;

        /// <summary>
        /// Shows Environment.Version, which is the runtime's version.
        /// </summary>
        public string Version => $"v{Environment.Version}";

        public LoginViewModel(LoginService loginService, UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            this.userSettings = userSettings;
            this.loginService = loginService;
            loginReqest = new LoginReqest();
            loginCommand = new Command(async () =>
            {
                // Checks run in order and stop at the first blank field, so only one error shows;
                // blank means null, empty or whitespace only.
                if (string.IsNullOrWhiteSpace(EMail)) await Navigator.ErrorMessage("Не указан email");
                else if (string.IsNullOrWhiteSpace(Password)) await Navigator.ErrorMessage("Не указан пароль.");
                else await GlobalLoadingAction<object>(new CancellationTokenSource(), async (token) =>
                    {
                        await loginService.LoginByEmail(token, EMail, Password);
                        return null;
                    }, async obj =>
                    {
                        // This step runs only after LoginByEmail has returned inside the loading
                        // action, and the flag is set before navigation starts.
                        userSettings.WasLogin.Set(true);
                        await Navigator.GotoSetPinCodePage(loginService, userSettings, pinCodeStorage);
                    });
            });
            recoverryPassword = new Command(async () =>
            {
                await Navigator.RecoverryPasswodReqestView();
            });
            registrationCommand = new Command(() =>
            {
                Navigator.RegistrationPage();
            });
        }
    }
}
