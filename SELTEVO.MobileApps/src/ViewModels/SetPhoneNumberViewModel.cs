/*
 * Backs a screen for viewing, deleting and changing the user's phone number. Load fetches the
 * current number and whether it may be changed today. The delete command and the change button
 * both ask for confirmation, pop a modal, and send their request under the global loading action.
 * Each then shows the server's reply and calls Load again, so the screen picks up the new state.
 * PhoneNumberWasSet is derived from PhoneNumber, which is why the PhoneNumber setter announces it
 * too.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Components.Convertors;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SetPhoneNumberViewModel : BaseViewModel
    {
        readonly Api api;

        string phoneNumber;
        bool canChengePhoneNumberToday;
        ICommand deletePhoneNumber;
        string newPhoneNumber;

        readonly PhoneNumberConvertor phoneNumberConvertor = new PhoneNumberConvertor();
        public SetPhoneNumberViewModel(Api api)
        {
            this.api = api;
        }
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                // The callback raises PhoneNumberWasSet, which has no field of its own and is not
                // announced anywhere else.
                SetProperty(ref phoneNumber, value, () => {
                    OnPropertyChanged(nameof(PhoneNumberWasSet));
                });
            }
        }
        public bool CanChengePhoneNumberToday
        {
            get { return canChengePhoneNumberToday; }
            set
            {
                SetProperty(ref canChengePhoneNumberToday, value);
            }
        }

        public bool PhoneNumberWasSet
        {
            get { return !String.IsNullOrWhiteSpace(PhoneNumber); }
        }

        public async Task Load()
        {

            // Uses LoadingAction, not GlobalLoadingAction like the other calls here. A new
            // CancellationTokenSource is made on each call and not kept, so nothing in this class
            // cancels it.
            await LoadingAction(
                new System.Threading.CancellationTokenSource(),
                async (token) => { return await api.GetPhoneNumber(token); },
                async (info) =>
                {
                    PhoneNumber = info.PhoneNumber;
                    CanChengePhoneNumberToday = info.CanChengePhoneNumberToday;

                });
        }

        public ICommand DeletePhoneNumber
        {
            get
            {
                // The command is created on first read and cached in its field, so every binding
                // gets the same instance.
                return deletePhoneNumber ?? (deletePhoneNumber = new Command(async () =>
                {
                    await Navigator.ConfirmationAction(async () =>
                    {
                        // PopModalAsync completes before the request starts. The number sent is
                        // whatever PhoneNumber holds at the moment the confirmed action runs.
                        await Navigator.PopModalAsync();
                        await GlobalLoadingAction(
                                    new System.Threading.CancellationTokenSource(),
                                    async (token) => { return await api.DeletePhoneNumber(token, PhoneNumber); },
                                    async (response) =>
                                    {
                                        await Navigator.MessagePage("Удаление", response);
                                        await Load();
                                    });
                    });
                }));
            }
        }
        public string NewPhoneNumber
        {
            get { return newPhoneNumber; }
            set { SetProperty(ref newPhoneNumber, value); }
        }

        /// <summary>
        /// A new array and new button instances are built on every read of this property.
        /// </summary>
        public MessagePageButton[] MessagePageButtons
        {
            get
            {
                return new MessagePageButton[]
                {
                    new MessagePageButton("Изменить", async () =>
                    {
                        await Navigator.ConfirmationAction(async () =>
                        {
                            await Navigator.PopModalAsync();
                            await GlobalLoadingAction( new System.Threading.CancellationTokenSource(),
                                async (token) =>
                                {
                                    // Strips every character that is not a number before sending,
                                    // e.g. "8 (000) 111-22" becomes "800011122". Replace removes
                                    // all occurrences of a character at once, so later repeats of
                                    // it change nothing. Char.IsNumber also accepts other Unicode
                                    // number characters. A null NewPhoneNumber throws at ToArray.
                                    string number = NewPhoneNumber;
                                    foreach(var c in number.ToArray())
                                    {
                                        //Определяет, является ли символ Юникода символом числа.
                                        if (!Char.IsNumber(c))
                                            number = number.Replace($"{c}", "");
                                    }
                                    return await api.SetPhoneNumber(token, number);
                                },
                                async (text) =>
                                {
                                    await Navigator.MessagePage("Изменение номера", text);
                                    await Load();
                                });
                        });

                    }),
                    MessagePageButton.Close()
                };
            }
        }
    }
}
