/*
 * Builds one PaymentReceiptViewModel per personal account and loads them all. It can then run a
 * one-time starting action that opens the payment or meter-reading page for one account.
 * OpenPayment and OpenMeterSend search PaymentReceipts by OccId, so Load must run before them.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ReceiptAndPayViewModel : BaseViewModel
    {
        private PaymentReceiptViewModel[] paymentReceipts;
        private UserPersonalAccountViewModel[] accounts;
        private readonly Api api;
        private readonly Func<Task> reload;
        private ICommand appendAccount;

        #region BusinessLogic
        #region Load

        public PaymentReceiptViewModel[] PaymentReceipts
        {
            get => paymentReceipts;
            set => SetProperty(ref paymentReceipts, value);
        }

        public ReceiptAndPayViewModel(Api api, Func<Task> reload)
        {
            this.api = api;
            this.reload = reload;
        }

        /// <summary>
        /// The add-account page gets the same api and reload delegate this view model was built
        /// with.
        /// </summary>
        public ICommand AppendAccount =>
            appendAccount ?? (appendAccount = new Command(async () =>
            {
                await Navigator.ToPage(new AppendAccountView { BindingContext = new AppendAccountViewModel(api, reload) }, true);
            }));

        /// <summary>
        /// If no receipt has this occId, or its Pay command is null, nothing happens.
        /// </summary>
        private void OpenPayment(int occId)
        {
            PaymentReceipts.FirstOrDefault(p => p.Account.OccId == occId)?.Pay?.Execute(null);
        }

        private void OpenMeterSend(int occId)
        {
            PaymentReceipts.FirstOrDefault(p => p.Account.OccId == occId)?.SendMetteringValiesPage?.Execute(null);
        }

        public async Task Load(UserPersonalAccountViewModel[] accounts, LoginService loginService, StartingAction startingAction)
        {
            this.accounts = accounts;

            // The flag passed as accounts.Length == 1 is true only when there is exactly one
            // account.
            PaymentReceipts = accounts
                .Select(account => new PaymentReceiptViewModel(false, api, account, loginService, accounts.Length == 1, "Квитанция"))
                .ToArray();

            // All receipts load concurrently through Task.WhenAll inside a main-thread call. The
            // starting action waits until every receipt has loaded, so its lookup finds loaded
            // receipts.
            await Device.InvokeOnMainThreadAsync(async () => 
            {
                await Task.WhenAll(PaymentReceipts.Select(p => p.Load(api)));

                // Complite is set before the switch, so the action runs at most once even if Load
                // is called again. An unknown Action string is marked complete without doing
                // anything.
                if (!startingAction.Complite)
                {
                    startingAction.Complite = true;

                    switch (startingAction.Action)
                    {
                        case "OpenPaymentPage":
                            OpenPayment(startingAction.OccId);
                            break;
                        case "OpenSendMeterValuePage":
                            OpenMeterSend(startingAction.OccId);
                            break;
                    }
                }
            });
        }
        #endregion
        #endregion
    }
}
