/*
 * Presents one personal account's payment receipt, with formatted receipt fields and commands to
 * save it as a PDF, open the history pages, pay, or detach the account. Both public constructors
 * chain to the private one, which creates every command. The account-based constructor leaves the
 * receipt null until Load runs, and the receipt-based one leaves Account null. Load fetches the
 * HTML receipt, keeps the first one returned, and raises change notifications for the
 * receipt-derived properties, since those getters compute from the model and have no setters.
 * Commands that need a receipt check for it and do nothing until one is loaded.
 */
using System;
using SELTEVO.MobileApps.Services;
using System.Threading.Tasks;
using System.Threading;
using SELTEVO.ApiClasses;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using SELTEVO.MobileApps.Views;
using System.Collections.ObjectModel;
using System.Globalization;
using SELTEVO.MobileApps.Models.ApiOptions;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PaymentReceiptViewModel:BaseViewModel
    {
        /// <summary>
        /// Passed unchanged to both receipt requests, the HTML one in Load and the PDF one in Save.
        /// </summary>
        private readonly bool isHistory;
        /// <summary>
        /// Taken from the account or from the receipt in the constructors, and used for the receipt
        /// and detach API calls.
        /// </summary>
        private readonly int occId;
        private readonly Action loaded;

        public UserPersonalAccountViewModel Account{ get;private set;}

        protected PaymentReceipt model{ get;set;}

        private readonly Api api;
        private readonly LoginService loginService;
        /// <summary>
        /// Only changes the confirmation text shown before detaching the account.
        /// </summary>
        private readonly bool isSingle;

        /// <summary>
        /// Forms the start of the saved PDF's file name and of its folder name.
        /// </summary>
        private readonly string basefileName;
        private readonly string fileName;
        private string shotName = "";

        public string ShotName
        {
            get => shotName;
            set => SetProperty(ref shotName, value);
        }

        public string TotalPaid
        {
            get
            {
                // Strips every zero, dot and comma from Account.TotalPaid. For "0,00" nothing is
                // left, so no sentence is built. For "150.00" the text "15" remains, so the
                // sentence is shown. Any nonzero digit keeps the sentence.
                if(string.IsNullOrWhiteSpace(Account.TotalPaid.Replace("0","").Replace(".","").Replace(",","")))
                {
                    return null;
                }
                return $"В месяце {Account.FinName} года оплачено {Account.TotalPaid} рублей.";
            }
        }

        public bool ShowTotalPaidLable
        {
            get
            {
                // The label is visible exactly when TotalPaid produced a sentence.
                return !string.IsNullOrWhiteSpace(TotalPaid);
            }
        }

        public string Total
        {
            get
            {
                // The sum is null when there is no model or no lines. An empty line list sums to
                // zero, and both cases give an empty string.
                var result = model?.Detals?.Sum(d => d.Summ);
                if(!result.HasValue || result.Value == decimal.Zero)
                {
                    return "";
                }
                // Formatted with the current culture and no fixed number of decimals.
                return result.Value.ToString();
            }
        }
      
        public string FinName
        {
            get
            {
                return model?.FinName;
            }
        }

        public string Month
        {
            get
            {
                if(FinName == null)
                {
                    return "";
                }
                // Takes the first space-separated word of FinName, lower-cases it, and then
                // title-cases it, so an all-capitals word comes out with only its first letter
                // capitalised.
                var finNameMounth = FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First();
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(finNameMounth.ToLower());
            }
        }

        public int FinId
        {
            get
            {
                // Load sends this value. The first load therefore sends -1, and each later Refresh
                // sends the FinId of the receipt already loaded.
                return model?.FinId??-1;
            }
        }

       

        public string PaymentReceiptNumber
        {
            get
            {
                // With no receipt the interpolation leaves only the label text.
                return $"Лицевой счет: {model?.OccId}";
            }
        }

        public string Addres
        {
            get
            {
                return "Адрес: " + model?.Addres;
            }
        }

        public string OccId
        {
            get
            {
                // Null, not "0", while no receipt is loaded.
                return model?.OccId.ToString();
            }
        }

        public string CurrentPaid
        {
            get
            {
                // This and the metering members below read Account, which only the account-based
                // constructor sets.
                return Account.CurrentPaid;
            }
        }

        public ObservableCollection<PaymentReceiptDetalsViewModel> Detals
        {
            get
            {
                if (model == null || model.Detals == null)
                {
                    return new ObservableCollection<PaymentReceiptDetalsViewModel>();
                }
                // Builds new line view models on every read. When Detals is re-notified, the view
                // gets fresh objects, and any CurrentSum edits on the old ones are dropped.
                var detals = model.Detals.Select(d=>new PaymentReceiptDetalsViewModel(d, FinName)).ToArray();
                return new ObservableCollection<PaymentReceiptDetalsViewModel>(detals);
            }
        }

        private readonly ICommand save;
        public ICommand Save
        {
            get
            {
                return save;
            }
        }

        private readonly ICommand refresh;
        public ICommand Refresh
        {
            get
            {
                return refresh;
            }
        }

        private readonly ICommand history;
        public ICommand History
        {
            get
            {
                return history;
            }
        }

        private readonly ICommand pay;
        public ICommand Pay
        {
            get
            {
                return pay;
            }
        }

        private readonly ICommand paymentHistory;
        public ICommand PaymentHistory
        {
            get
            {
                return paymentHistory;
            }
        }

        private readonly ICommand paymentWebHistory;
        public ICommand PaymentWebHistory
        {
            get
            {
                return paymentWebHistory;
            }
        }

        private readonly ICommand deletePersonalAccount;
        public ICommand DeletePersonalAccount
        {
            get
            {
                return deletePersonalAccount;
            }
        }

        /// <summary>
        /// Detaches the account through DeleteLinkedAccount and shows the server's message. Its OK
        /// button logs out when the result asks for that, and otherwise goes to the main page.
        /// </summary>
        private async Task OnAcsectDeletePersonalAccount()
        {
            await GlobalLoadingAction(new CancellationTokenSource(), async (token) =>
            {
               return await api.DeleteLinkedAccount(token, occId, false);
            }, async (result) =>
            {
                await Navigator.MessagePage("Отсоединение лицевого счета", result.Message, MessagePageButton.Ok(async () => 
                {
                    if (result.Logout)
                    {
                        loginService.Logout();
                    }
                    else
                    {
                        await Navigator.MainPage();
                    }
                }));
            });
        }

        /// <summary>
        /// Takes the Api as an argument rather than using the field. Refresh passes the field.
        /// </summary>
        public async Task Load(Api api)
        {
            await LoadingAction(new CancellationTokenSource(), async (token) =>
            {
                return await api.GetPaymentReceipt(token, ResultType.Html, isHistory, occId, FinId);
            }, async (paymentReceipt) =>
            {
                // Only the first receipt of the returned sequence is kept.
                model = paymentReceipt.First();
                // Replaces the account-based short name set in the constructor with one built from
                // the receipt.
                ShotName = Constants.GetShotName(model);

                OnPropertyChanged(nameof(FinName));
                OnPropertyChanged(nameof(Month));
                OnPropertyChanged(nameof(OccId));
                OnPropertyChanged(nameof(Addres));
                OnPropertyChanged(nameof(Detals));
                OnPropertyChanged(nameof(ShotName));
                OnPropertyChanged(nameof(PaymentReceiptNumber));
                OnPropertyChanged(nameof(Total));

                // Raised last, after every notification has gone out.
                loaded?.Invoke();
            });
        }

        public ICommand SendMetteringValiesPage
        {
            get
            {
                return Account.SendValue;
            }
        }
        public ICommand ShowMetteringValiesHistory
        {
            get
            {
                return Account.ShowHistory;
            }
        }

        public bool HasMetersIntelligentSystem
        {
            get
            {
                return Account.HasMetersIntelligentSystem;
            }
        }
        public ICommand MetersIntelligentSystemShow
        {   
            get
            {
                return Account.MetersIntelligentSystemShow;
            }
        }

        private readonly ICommand allOperations;
        public ICommand AllOperations
        {
            get =>   allOperations;
        }

        /// <summary>
        /// Creates all commands. Because both public constructors chain here with this(), the
        /// readonly command fields are assigned exactly once.
        /// </summary>
        private PaymentReceiptViewModel()
        {
            save=new Command(async () =>
            {
                if (model != null)
                {
                    await GlobalLoadingAction(new CancellationTokenSource(), async (token) =>
                    {
                        // The same request as Load, but it asks for the PDF form of the receipt.
                        return await api.GetPaymentReceipt(token, ResultType.Pdf, isHistory, occId, FinId);
                    }, async (payment) =>
                    {
                        // This local fileName hides the field of the same name. The file is named
                        // after the period, and the folder name uses the account number.
                        var fileName = $"{basefileName} за {model.FinName}";
                        // The PDF arrives as base64 text in the first result's Data.
                        var data = Convert.FromBase64String(payment.First().Data);
                        await FileMeneger.Save($"{basefileName} по ЛС {model.OccId}", fileName, ".PDF", data);
                    });
                }
            });

            allOperations = new Command(async () =>
            {
                // The details page is bound to this same view model, so it shares its state and
                // commands.
                await Navigator.ToPage(new AccountDetailsView { BindingContext = this }, true);
            });

            deletePersonalAccount = new Command(async () =>
            {
                // Yes hands the detach method to Navigator.ConfirmationAction, and No adds no
                // action.
                var buttons = new MessagePageButton[] { MessagePageButton.Yes(() => Navigator.ConfirmationAction(OnAcsectDeletePersonalAccount)), MessagePageButton.No() };
                var isSingleText = isSingle?" Внимание! После отсоединения лицевого счета, аккаунт будет удален!":"";
                await Navigator.MessagePage("Отсоединение лицевого счета", $"Вы действительно хотите отключить лицевой счет?{isSingleText} Продолжить?", buttons);
            });

            refresh = new Command(async () =>
            {
                // Reloads with the current FinId, so the same period is fetched again.
                await Load(api);
            });

            paymentWebHistory = new Command(async () =>
            {
                // Like history, this command and paymentHistory do nothing before a receipt has
                // loaded.
                if (model != null)
                {
                    // The page is pushed before Load, so it appears first and fills in when the
                    // data arrives. The other history commands follow the same order.
                    var page = new PaymentWebHistoryView();
                    var viewModel = new PaymentsWebHistorysViewModel(api, model.OccId, model.Addres);
                    page.BindingContext = viewModel;
                    await Navigator.ToPage(page, true);
                    await viewModel.Load();
                }
            });

            paymentHistory = new Command(async () =>
            {
                if (model != null)
                {
                    var page = new PaymentsHistorysView();
                    var viewModel = new PaymentsHistorysViewModel(api, model.OccId, model.Addres);
                    page.BindingContext = viewModel;
                    await Navigator.ToPage(page, true);
                    await viewModel.Load();
                }
            });

            history = new Command(async () =>
            {
                if (model != null)
                {
                    // This page is paired with PaymentHistorysViewModel, a different class from
                    // the one used by paymentHistory.
                    var page = new History();
                    var viewModel = new PaymentHistorysViewModel(api, model.OccId, model.Addres);
                    page.BindingContext = viewModel;
                    await Navigator.ToPage(page, true);
                    await viewModel.Load();
                }
            });

            pay = new Command(async () =>
            {
                if (model != null)
                {
                    // The base URL is taken from IApiOptions, resolved through the application's
                    // services.
                    var apiOptions = Application.Current.GetService<IApiOptions>();
                    var viewModel = new SelectPaymentReceiptViewModel(false, api, model, apiOptions.BaseUrl, FinName);
                    await Navigator.ToPage(new SelectToPayView() { BindingContext = viewModel }, true);
                }
            });
        }

        /// <summary>
        /// Builds from an account with no receipt yet. The receipt-derived properties stay empty or
        /// default until Load succeeds.
        /// </summary>
        public PaymentReceiptViewModel(bool isHistory, Api api, UserPersonalAccountViewModel account, LoginService loginService, bool isSingle, string basefileName):this()
        {
            this.isHistory = isHistory;
            this.api = api;
            Account = account;
            this.loginService = loginService;
            this.isSingle = isSingle;

            this.basefileName = basefileName;

            occId = account.OccId;

            // The short name comes from the account until Load replaces it with one built from the
            // receipt.
            ShotName = Constants.GetShotName(account);
        }

        /// <summary>
        /// Builds from a receipt that is already loaded. Account, loginService and isSingle keep
        /// their defaults, so the members backed by Account need the other constructor.
        /// </summary>
        public PaymentReceiptViewModel(bool isHistory, Api api, PaymentReceipt model, string basefileName) : this()
        {
            this.isHistory = isHistory;
            this.basefileName = basefileName;

            this.api = api;
            this.model = model;

            occId = this.model.OccId;
            ShotName = Constants.GetShotName(model);
        }
    }
}
