/*
 * Backs the PIN entry screen. A PIN that the PIN storage accepts runs the success callback the
 * caller supplied. A wrong PIN clears the entry and shows an error. The OnEndInput and CantLogin
 * commands are built in the constructor, and Quit is built on its first read.
 */
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class LoginByPinCodeViewModel : BaseViewModel
    {
        private readonly LoginService loginService;
        private readonly Func<Task> onSuccess;
        private string pinCode;
        /// <summary>
        /// Set on the first accepted PIN and never cleared, so the success callback runs at most
        /// once per instance, even if input ends again with the right PIN.
        /// </summary>
        private bool onSuccessFlag = false;
        private ICommand onEndInput;
        private ICommand cantLogin;
        private ICommand quit;
        public string PinCode
        {
            get => pinCode;
            set => SetProperty(ref pinCode, value);
        }

        public LoginByPinCodeViewModel(LoginService loginService, UserSettings userSettings, PinCodeStorage pinCodeStorage, Func<Task> onSuccess)
        {
            this.loginService = loginService;
            this.onSuccess = onSuccess;
            PinCode = "";
            onEndInput = new Command(async () =>
            {
                if (await pinCodeStorage.CheckPinCode(PinCode))
                {
                    if (!onSuccessFlag)
                    {
                        onSuccessFlag = true;
                        await onSuccess();
                    }
                }
                else
                {
                    // The field is cleared before the message awaits, so the user starts again
                    // from an empty entry.
                    PinCode = "";
                    await Navigator.MessagePage("Ошибка", "Введен не верный пин код.");
                }
            });
            cantLogin = new Command(async () =>
            {
                await Navigator.ToPage(new CantLoginView(new CantLoginViewModel()), true);
            });
        }

        public ICommand OnEndInput => onEndInput;

        public ICommand CantLogin => cantLogin;

        public ICommand Quit => quit ??= new Command(() =>
        {
            loginService.Quit();
        });
    }
}
