/*
 * Manages sending payment documents by email. PaymentEmailingViewModel.Load fetches one entry per
 * personal account, copies the address and flags of the first entry onto itself and wraps each
 * entry in AccountPaymentEmailing, handing it the private SetUseEmailing method as a callback. An
 * account's Apply button calls that callback, which sends the new status to the API and then
 * reloads everything, so the rows are rebuilt from the server rather than patched locally.
 * Changing the address itself goes through SetEmailMessagePageButtons.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{

    /// <summary>
    /// A per-account row. The read-only values come straight from the server model, while
    /// NewUseEmailind and СonsentСonfirmation hold what the user picks in the dialog.
    /// </summary>
    public class AccountPaymentEmailing : BaseViewModel
    {
        readonly PaymentEmailindGetResult model;
        /// <summary>
        /// Receives the account's OccId and the chosen status; it is supplied by the parent view
        /// model.
        /// </summary>
        readonly Func<int, bool, Task> setUseEmailing;

        public AccountPaymentEmailing(PaymentEmailindGetResult model, string emailAddres, Func<int, bool, Task> setUseEmailing)
		{
			this.model = model;
            this.setUseEmailing = setUseEmailing;
            EmailAddres = emailAddres;
        }

        public string EmailAddres { get;  }
        public int OccId => model.OccId;
    	public string Addres => model.Addres;
        public bool UseEmailind => model.UseEmailind;
    	public bool CanChengePaymentEmailindStatusToday => model.CanChengePaymentEmailindStatusToday;

        bool newUseEmailind;
        /// <summary>
        /// Starts false whatever UseEmailind is.
        /// </summary>
        public bool NewUseEmailind { get => newUseEmailind; set => SetProperty(ref newUseEmailind, value); }

        /// <summary>
        /// Status text for the user: connected when UseEmailind is true, disconnected otherwise.
        /// </summary>
        public string PaymentEmailingSatys => UseEmailind ? "подключена":"отключена";

        bool consentСonfirmation;
        public bool СonsentСonfirmation { get => consentСonfirmation; set => SetProperty(ref consentСonfirmation, value); }

        ICommand changeNewValue;
        /// <summary>
        /// Created on first read and then reused, so every binding gets the same command instance.
        /// </summary>
        public ICommand ChangeNewValue => changeNewValue ?? (changeNewValue = new Command(() => NewUseEmailind = !NewUseEmailind));

        ICommand changeСonsentСonfirmation;

        public ICommand ChangeСonsentСonfirmation => changeСonsentСonfirmation ?? (changeСonsentСonfirmation = new Command(() => СonsentСonfirmation = !СonsentСonfirmation));

        /// <summary>
        /// Таким образом настраивается кнопка меню страницы сообщений, после нажатия которой можно принять изменения.
        /// Верхняя кнопка названа *Применить*, нижняя кнопка *Закрыть*.
        /// </summary>
        public MessagePageButton[] UseEmailingMessagePageButtons => new MessagePageButton[]
                {
                    new MessagePageButton("Применить", async ()=>{
                        // Without the consent box ticked, nothing is sent and only an error
                        // message is shown.
                        if (!СonsentСonfirmation)
                            await Navigator.ErrorMessage("Подписка на электронную рассылку платежных документов не изменена." +
                                " Вы не выразили свое согласие на изменение получения счетов к оплате по электронной почте.");
                        else
                            await Navigator.ConfirmationAction(async () =>  
                            {
                                // Consent is cleared first, so a later change needs it ticked
                                // again. Two modal pages are then popped before the request, and
                                // the callback reloads the parent list.
                                СonsentСonfirmation = false;
                                await Navigator.PopModalAsync(true);
                                await Navigator.PopModalAsync(true);
                                await setUseEmailing(OccId, NewUseEmailind);
                            });
                    }),

                    MessagePageButton.Close()
                };
    }

    public class PaymentEmailingViewModel : BaseViewModel
    {
        readonly Api api;
    	readonly UserPersonalAccountViewModel[] accounts;
        public PaymentEmailingViewModel(Api api, UserPersonalAccountViewModel[] accounts)
		{
			this.api = api;
    		this.accounts = accounts;
		}

		string emailAddres;
        public string EmailAddres { get => emailAddres;
            set => SetProperty(ref emailAddres, value);
        }

        /// <summary>
        /// True only while emailing is on and the address does not still need validation. It has no
        /// field of its own, so both setters below raise a change for it.
        /// </summary>
        public bool UseEmailindInCurrentAddres => UseEmailind && !PaymentEmailRequiaredValidate;

        bool useEmailind;   
        public bool UseEmailind { get => useEmailind; set => SetProperty(ref useEmailind, value, onChanged: () => OnPropertyChanged(nameof(UseEmailindInCurrentAddres))); }

        bool paymentEmailRequiaredValidate;

        public bool PaymentEmailRequiaredValidate { get => paymentEmailRequiaredValidate; 
            set => SetProperty(ref paymentEmailRequiaredValidate, value, onChanged: () => OnPropertyChanged(nameof(UseEmailindInCurrentAddres))); }

        string newEmailAddres;
        public string NewEmailAddres { get => newEmailAddres; set => SetProperty(ref newEmailAddres, value); }

        /// <summary>
        /// Sends -1 as the account id, with request type Email, together with the current
        /// UseEmailind. On success the server's message text is shown and the data is reloaded.
        /// </summary>
        public MessagePageButton[] SetEmailMessagePageButtons => new MessagePageButton[]
                {
                    new MessagePageButton("Изменить", async ()=>{
                        await Navigator.ConfirmationAction(async () =>  
                        {
                            await Navigator.PopModalAsync(true);

                            await this.GlobalLoadingAction(new CancellationTokenSource(),
                                async (token) => await api.SetPaymentEmailingAddres(token, -1, NewEmailAddres, UseEmailind, PaymentEmailindReqestType.Email),
                                async (text) => 
                                {
                                    await Navigator.MessagePage("Изменение адреса электронной почты", text);
                                    await Load();
                                }, null);
                        });
                    }),

                    MessagePageButton.Close()
                };

        bool canChengePaymentEmailToday;
        public bool CanChengePaymentEmailToday { get => canChengePaymentEmailToday; set => SetProperty(ref canChengePaymentEmailToday, value); }


        public bool CanChengePaymentEmailindStatusToday { get => canChengePaymentEmailindStatusToday; set => SetProperty(ref canChengePaymentEmailindStatusToday, value); }
        bool canChengePaymentEmailindStatusToday;
        
        AccountPaymentEmailing[] accountsPaymentEmailing;
        public AccountPaymentEmailing[] AccountsPaymentEmailing { get => accountsPaymentEmailing; set => SetProperty(ref accountsPaymentEmailing, value); }
    	
        /// <summary>
        /// Uses the shared emailAddres field rather than a per-account value, and the UnUsing
        /// request type for every status change.
        /// </summary>
        async Task SetUseEmailing(int occId, bool newUseEmailind)
        {
            await this.GlobalLoadingAction(new CancellationTokenSource(), 
                async (token) => await api.SetPaymentEmailingAddres(token, occId, emailAddres, newUseEmailind,  PaymentEmailindReqestType.UnUsing),
                async (text) => {
                    await Navigator.MessagePage("Электронная рассылка", text);
                    await Load();
                }, null);
        }

        public async Task Load()
        {
            // The first response entry supplies the shared address and flags, so the response must
            // hold at least one entry. Every entry, the first included, becomes its own
            // AccountPaymentEmailing.
            await this.LoadingAction(new CancellationTokenSource(), async (token) => await api.GetPaymentEmailingAddres(token),
                async (response) =>
                {
                    EmailAddres = response.First().PaymentEmail ?? response.First().PaymentEmail;
                    PaymentEmailRequiaredValidate = response.First().PaymentEmailRequiaredValidate;
                    CanChengePaymentEmailToday = response.First().CanChengePaymentEmailToday;
                    AccountsPaymentEmailing = response.Select(a => new AccountPaymentEmailing(a, emailAddres, SetUseEmailing)).ToArray();
                });
        }
    }
}
