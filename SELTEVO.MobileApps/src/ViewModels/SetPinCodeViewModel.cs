/*
 * Stores the PIN through user settings and drives the screen where a new PIN is entered.
 * PinCodeStorage wraps the PinCode and InstalledPinCode settings to store a PIN, compare an input
 * with it, and clear it. In SetPinCodeViewModel the input control reports through OnTextChanged
 * whether the PIN is complete. That flag enables SavePinCode and, once true, runs it immediately,
 * which stores the PIN, pops the modal and opens the confirmation step.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PinCodeStorage
    {
        readonly UserSettings userSettings;
        public PinCodeStorage(UserSettings userSettings)
        {
            this.userSettings = userSettings;
        }
        
        public async Task RememberPinCode(string pinCode)
        {
            await userSettings.PinCode.Set(pinCode);
        }

        public async Task<bool> CheckPinCode(string inputValue)
        {
            var pinCode = await userSettings.PinCode.Get();
            // This is an ordinal string comparison. If Get returns null, calling Equals on it
            // throws.
            return pinCode.Equals(inputValue);
        }

        public bool Installed
        {
            get => userSettings.InstalledPinCode.Get();
        }

        /// <summary>
        /// Removes the stored PIN and resets the installed flag. RememberPinCode never sets that
        /// flag to true.
        /// </summary>
        internal async Task Clear()
        {
            userSettings.PinCode.Remove();
            userSettings.InstalledPinCode.Set(false);
        }
    }

    public class SetPinCodeViewModel : BaseViewModel
    {
        string pinCode;
        bool filled = false;
        ICommand numericKeyboardClear;
        ICommand savePinCode;
        public ICommand cancel;
        ICommand onTextChanged;

        readonly LoginService loginService;
        readonly UserSettings userSettings;
        readonly PinCodeStorage pinCodeStorage;
        public string PinCode
        {
            get { return pinCode; }
            set
            {
                // A null value becomes an empty string, so once the constructor has run PinCode is
                // never null.
                pinCode = value ?? "";
                OnPropertyChanged(nameof(PinCode));
            }
        }

        public ICommand NumericKeyboardClear
        {
            get
            {
                return numericKeyboardClear ?? (numericKeyboardClear = new Command(() =>
                {
                    
                }));
            }
        }

        public ICommand SavePinCode
        {
            get
            {
                return savePinCode ?? (savePinCode = new Command(async () =>
                {
                    {
                        await pinCodeStorage.RememberPinCode(PinCode);
                        await Navigator.PopModalAsync(false);
                        await Navigator.GotoConfirmationPinCode(loginService, userSettings, pinCodeStorage);
                    }
                },()=>
                {
                    return filled;
                }));
            }
        }

        public ICommand Cancel
        {
            get
            {
                return cancel ?? (cancel = new Command(async () =>
                {
                    // Cancel only logs out; it pops no page here.
                    loginService.Logout();
                }));
            }
        }

        public ICommand OnTextChanged
        {
            get { return onTextChanged ?? (onTextChanged = new Command<object>(async (parametr) => {
                // A null parameter is ignored. Any other value must be a boxed bool, or the cast
                // throws. A true value runs SavePinCode without a separate tap.
                if(parametr!=null)
                {
                    filled = (bool)parametr;
                    (this.SavePinCode as Command).ChangeCanExecute();
                    if (filled)
                    {
                        SavePinCode.Execute(null);
                    }
                        
                }
            })); }
        }

        public SetPinCodeViewModel(LoginService loginService, UserSettings userSettings, PinCodeStorage pinCodeStorage)
        {
            PinCode = "";
            this.loginService = loginService;
            this.userSettings = userSettings;
            this.pinCodeStorage = pinCodeStorage;
        }
    }
}
