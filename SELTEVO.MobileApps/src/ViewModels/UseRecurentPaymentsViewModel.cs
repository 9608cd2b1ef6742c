/*
 * Lists the user's saved cards and, for each account, whether automatic payment is on, and lets
 * the user switch it. Load fetches both lists in one request and builds one child view model per
 * status, but only when at least one saved card exists. Each child gets a callback into
 * SetPaymentRecurrent, which sends the new state, shows the reply and reloads. A child keeps a
 * pending NewValue and a consent flag that the user toggles, and its apply button sends nothing
 * unless consent is given.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class UseRecurentPaymentsViewModel : BaseViewModel
    {
        readonly Api api;

        List<SavedCardViewModel> cardsViewModel;
        List<UseRecurentPaymentViewModel> useRecurentPaymentViewModels;


        public UseRecurentPaymentsViewModel(Api api)
        {
            this.api = api;
        }

        public List<SavedCardViewModel> SardsViewModel
        {
            get { return cardsViewModel; }
            set
            {
                SetProperty(ref cardsViewModel, value);
                // HasSavedCars is derived from this list, so its change is raised after each
                // assignment.
                OnPropertyChanged(nameof(HasSavedCars));
            }
        }

        public bool HasSavedCars
        {
            get { return SardsViewModel != null && SardsViewModel.Count > 0; }
        }

        public List<UseRecurentPaymentViewModel> UseRecurentPaymentViewModels
        {
            get { return useRecurentPaymentViewModels; }
            set
            {
                SetProperty(ref useRecurentPaymentViewModels, value);
            }
        }


        /// <summary>
        /// Runs the request under the global loading action and then reloads. The reload replaces
        /// both lists and every child view model, discarding their pending NewValue and consent
        /// state.
        /// </summary>
        async Task SetPaymentRecurrent(int occId, bool newState)
        {
            await GlobalLoadingAction(
                new System.Threading.CancellationTokenSource(),
                async (token) => { return await api.SetPaymentRecurrent(token, occId, newState); },
                async (text) =>
                {
                    await Navigator.MessagePage("Автоплатеж", text);
                    await Load();
                });
        }

        public async Task Load()
        {
            await GlobalLoadingAction(new System.Threading.CancellationTokenSource(),
                async (token) => { return await api.GetReccurentPayment(token, -1); },
                async (response) =>
                 {

                     SardsViewModel = response.SavedCards.Select((c) =>
                     {
                         return new SavedCardViewModel(c);
                     }).ToList();

                     // Without saved cards, the statuses in the response are dropped and an empty
                     // list is set instead. Zero cards therefore give zero rows, however many
                     // accounts came back.
                     if (HasSavedCars)
                     {
                         UseRecurentPaymentViewModels =
                            response.UseReccurentPaymentStatuses.Select((r) =>
                            {
                                // The lambda adapts SetPaymentRecurrent to the Func the child
                                // expects, so the child reports the chosen state back here rather
                                // than calling the API itself.
                                return new UseRecurentPaymentViewModel(api, r, (occId, newValue) => SetPaymentRecurrent(occId, newValue));

                            }).ToList();
                     }
                     else
                     {
                         UseRecurentPaymentViewModels = new List<UseRecurentPaymentViewModel>();
                     }
                 });
        }

    }

    public class UseRecurentPaymentViewModel : BaseViewModel
    {
        Api api;
        ApiClasses.UseReccurentPaymentStatus model;
        private readonly Func<int, bool, Task> change;

        bool newValue;
        bool confirm;

        ICommand changeNewValue;
        ICommand changeСonsentСonfirmation;

        public int OccId
        {
            get { return model.OccId; }
        }
        public bool Value
        {
            get { return model.UseReccurentPayment; }
        }

        public bool CeanCahgeToday
        {
            get { return model.CeanCahgeUseReccurentPayment; }
        }

        public string Addres
        {
            get { return model.Addres; }
        }

        /// <summary>
        /// The text follows the loaded Value, not the pending NewValue, so it shows the state from
        /// the last load.
        /// </summary>
        public string Statys
        {
            get
            {
                if (!Value)
                    return "отключен";
                return "подключен";
            }
        }

        public bool NewValue
        {
            get { return newValue; }
            set { SetProperty(ref newValue, value); }
        }

        public bool СonsentСonfirmation
        {
            get { return confirm; }
            set { SetProperty(ref confirm, value); }
        }
        public ICommand ChangeNewValue
        {
            get
            {
                return changeNewValue ?? (changeNewValue = new Command(() =>
                {
                    NewValue = !NewValue;
                }));
            }
        }
        public ICommand ChangeСonsentСonfirmation
        {
            get
            {
                return changeСonsentСonfirmation ?? (changeСonsentСonfirmation = new Command(() =>
                {
                    СonsentСonfirmation = !СonsentСonfirmation;
                }));
            }
        }

        public UseRecurentPaymentViewModel(Api api, ApiClasses.UseReccurentPaymentStatus model, Func<int, bool, Task> change)
        {
            this.api = api;
            this.model = model;
            this.change = change;

            // The pending value starts equal to the current state, so applying without toggling
            // sends the same state again.
            NewValue = Value;
        }
        public MessagePageButton[] UseEmailingMessagePageButtons
        {
            get
            {
                return new MessagePageButton[]
                {
                    new MessagePageButton("Применить", async () =>
                    {

                        // Consent is checked before confirmation is asked. Without consent only an
                        // error is shown and nothing is sent.
                        if (!СonsentСonfirmation)
                        {
                            await Navigator.ErrorMessage("Подключение/Отключение автоплатежа за услуги ЖКУ не произведено. Вы не выразили свое согласие на подключение/отключение автоплатежа за услуги ЖКУ.");
                        }
                        else
                        {
                            await Navigator.ConfirmationAction(async () =>
                            {
                                // Consent is reset before anything is sent, so the next apply
                                // needs it again. Two modals are popped, then the callback
                                // receives OccId and NewValue.
                                СonsentСonfirmation = false;
                                await Navigator.PopModalAsync();
                                await Navigator.PopModalAsync();
                                await change(OccId, NewValue);
                            });
                        }

                    }),
                    MessagePageButton.Close()
                };
            }
        }
    }
}
