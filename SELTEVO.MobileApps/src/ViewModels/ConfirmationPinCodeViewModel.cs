/*
 * Has the user enter a pin a second time and compares it with the pin in PinCodeStorage. A match
 * marks InstalledPinCode in the user settings and opens the main page. A mismatch shows an error
 * page whose Ok button clears the stored pin, closes the modal and reopens the set-pin page.
 * OnTextChanged gets a bool saying whether input is complete, refreshes Next's CanExecute, and
 * fires Next once it is complete. Cancel takes the same restart path as a mismatch.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ConfirmationPinCodeViewModel : BaseViewModel
    {
        private string pinCode;
        private bool filled;

        public string PinCode
        {
            get => pinCode;
            set
            {
                // Null is stored as an empty string, so the pin check never receives null from
                // this property.
                pinCode = value ?? string.Empty;
                OnPropertyChanged(nameof(PinCode));
            }
        }


        public ICommand next;

        public ICommand Next => next;

        private ICommand onTextChanged;
        private LoginService loginService;
        private readonly UserSettings userSettings;
        private readonly PinCodeStorage pinCodeStorage;

        public ConfirmationPinCodeViewModel(LoginService loginService, UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            this.loginService = loginService;
            this.userSettings = userSettings;
            this.pinCodeStorage = pinCodeStorage;

            next = new Command(async () =>
            {
                if (await pinCodeStorage.CheckPinCode(PinCode))
                {
                    userSettings.InstalledPinCode.Set(true);
                    await Navigator.MainPage();
                }
                else
                {
                    var buttons = new MessagePageButton[]
                    {
                        MessagePageButton.Ok(GoToSetPinCodePage)
                    };
                    await Navigator.MessagePage("Ошибка", "Введенный пин код не соответствует сохраненному.", buttons);
                }
            },
            () =>
            {
                // Next can run only after OnTextChanged has reported complete input; filled starts
                // false.
                return filled;
            });

            onTextChanged = new Command(async (object parametr) =>
            {
                if (parametr != null)
                {
                    // A null parameter is ignored, and a parameter that is not a bool throws
                    // InvalidCastException.
                    filled = (bool)parametr;
                    (Next as Command).ChangeCanExecute();
                    if (filled)
                    {
                        // Runs Next directly once input is complete; CanExecute was just refreshed
                        // with filled true.
                        Next.Execute(null);
                    }
                }
            });
        }

        /// <summary>
        /// The stored pin is cleared before the modal is popped, then the set-pin page opens with
        /// the same three services.
        /// </summary>
        private async Task GoToSetPinCodePage()
        {
            await pinCodeStorage.Clear();
            await Navigator.PopModalAsync();
            await Navigator.GotoSetPinCodePage(loginService, userSettings, pinCodeStorage);
        }

        public ICommand OnTextChanged => onTextChanged;
        private ICommand cancel;
        public ICommand Cancel => cancel ?? (cancel = new Command(async () =>
        {
            await GoToSetPinCodePage();
        }));
    }
}
