/*
 * Wraps one linked account for display and opens the screens reached from it. Most properties read
 * straight from the LinkedAccount model, and the metering devices are wrapped once in the
 * constructor. The commands open the meter value entry page, the meter history page or the
 * electricity accounting page, or confirm detaching the account. For detaching, this class only
 * asks the user and then invokes the callback supplied by its owner, passing itself.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using SELTEVO.MobileApps.Components;
using System.Collections.ObjectModel;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Views;
using SELTEVO.MobileApps.Views.IntelligentSystem;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;

namespace SELTEVO.MobileApps.ViewModels
{
    public class UserPersonalAccountViewModel : BaseViewModel
    {
        readonly Api api;
        readonly Func<UserPersonalAccountViewModel, Task> detachAccountAction;
        readonly MeteringDeviceViewModel[] meteringDevices;

        ICommand refresh;
        ICommand sendValue;
        ICommand showHistory;
        ICommand detachAccount;
        ICommand metersIntelligentSystemShow;

        /// <summary>
        /// The PostCode setter writes into this model, so the change is seen by any other holder of
        /// the same LinkedAccount instance.
        /// </summary>
        public LinkedAccount model { get; private set; }
        string shotName="";
        public UserPersonalAccountViewModel(Api api, LinkedAccount model, Func<UserPersonalAccountViewModel, Task> detachAccountAction)
        {
            this.api = api;
            this.model = model;
            this.detachAccountAction = detachAccountAction;

            // A null model or a null device list yields an empty array, so meteringDevices is
            // never null.
            if (model != null && model.MeteringDevices != null)
            {
                meteringDevices = model.MeteringDevices.Select((d) =>
                {
                    return new MeteringDeviceViewModel(d);
                }).ToArray();
            }
            else
            {
                meteringDevices = new MeteringDeviceViewModel[0];
            }

            ShotName = Constants.GetShotName(model);
        }

        public string ShotName
        {
            get => shotName;
            set => SetProperty(ref shotName, value);
        }

        public string TotalPaid
        {
            get => model.TotalPaid;
        }

        public string FinName
        {
            get => model.FinName;
        }

        public int OccId
        {
            get => model.OccId;
        }

        public int BaseId
        {
            get => model.BaseId;
        }

        public string PostCodeAndAddres
        {
            get
            {
                // Adds ", " only when a post code is present, e.g. post code "100" and address "X"
                // give "100, X". A null post code gives "X". A whitespace-only post code is kept
                // as it is, so "  " gives "  X".
                var postCode = PostCode;
                if (!String.IsNullOrWhiteSpace(postCode))
                    postCode = postCode + ", ";

                return postCode + Addres;
            }
        }

        public string Addres
        {
            get => model.Addres;
        }

        public string PostCode
        {
            get => model.PostCode;
            set
            {
                model.PostCode = value;
                OnPropertyChanged(nameof(this.PostCode));
            }
        }



        public bool HasMetersIntelligentSystem
        {
            get => model.HasMetersIntelligentSystem;
        }

        public string PaymentReceiptNumber
        {
            get { return $"Номер лицевого счета {model.OccId}"; }
        }

        public string CurrentPaid
        {
            get => model.CurrentPaid;
        }

        public ObservableCollection<MeteringDeviceViewModel> MeteringDevices
        {
            // A new collection is built on each read, so items added to it are not kept. The
            // device view models inside are the same instances on every read.
            get => new ObservableCollection<MeteringDeviceViewModel>(meteringDevices);
        }

        public ICommand Refresh
        {
            get => refresh;
        }

        public ICommand SendValue
        {
            get
            {
                return sendValue ?? (sendValue = new Command(async () =>
                {
                    // Navigation is awaited before Load starts, and Load receives null in place of
                    // a cancellation token.
                    var viewModel = new SendMeteringDevicesValuesViewModel(api, model);
                    await Navigator.ToPage(new SendMeteringDevicesValuesView() { BindingContext = viewModel }, true);
                    await viewModel.Load(null);
                }));
            }
        }

        public ICommand ShowHistory
        {
            get
            {
                return showHistory ?? (showHistory = new Command(async () =>
                {
                    var page = new MeteringDevicesValuesHistoryView();
                    // The history view model receives only the account number and address, not the
                    // whole model.
                    var viewModel = new MeteringDevicesValuesHistoryViewModel(api, model.OccId, model.Addres);
                    page.BindingContext = viewModel;
                    await Navigator.ToPage(page, true);
                    await viewModel.Load();
                }));
            }
        }


        public ICommand DetachAccount
        {
            get
            {
                return detachAccount ?? (detachAccount = new Command(async () =>
                {
                    // The first button hands control to the owner's callback without popping the
                    // message page here. The second button only pops it.
                    var buttons = new MessagePageButton[] {
                        new MessagePageButton("Да", async () => {
                            await detachAccountAction.Invoke(this);
                        }),
                        new MessagePageButton("Нет", async () => {
                            await Navigator.PopModalAsync();
                        }),
                    };
                    await Navigator.MessagePage("Отсоединение аккаунта", "Внимание для доступа к отсоединенному аккаунту Вам будет необходим код активации. Продолжить?", buttons);
                }));
            }
        }

        public ICommand MetersIntelligentSystemShow
        {
            get
            {
                return metersIntelligentSystemShow ?? (metersIntelligentSystemShow = new Command(async () =>
                {
                    // The view model is built and loaded inside the global loading action, and the
                    // page is pushed only after loading ends. SendValue and ShowHistory instead
                    // navigate first and load afterwards.
                    await GlobalLoadingAction(
                        new System.Threading.CancellationTokenSource(),
                        async (token) =>
                        {
                            var viewModel = new ElectricityAccountingViewModel(api, OccId, Addres);
                            await viewModel.Load(token);
                            return viewModel;
                        },
                        async (viewModel) =>
                        {
                            var page = new ElectricityAccountingView();
                            page.BindingContext = viewModel;
                            await Navigator.ToPage(page, true);
                        }
                        );
                }));
            }
        }
    }
}
