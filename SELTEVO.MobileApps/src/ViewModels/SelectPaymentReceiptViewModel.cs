/*
 * Drives the screen where one payable line of a receipt is chosen and paid. The constructor keeps
 * only top-level details with a paid platform other than None and wires them to OnSelectDatals.
 * That handler keeps a single selected node, copies its platform, meter data and sums into this
 * view model, and reloads the saved card. Next posts a basket built from the selection and the
 * entered meter values, then opens a payment web page chosen by the response. DeleteCard unlinks
 * the card after confirmation and reloads it.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using OwnPayguideWeb = SELTEVO.MobileApps.ViewModels.PayguideWeb;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SelectPaymentReceiptViewModel : PaymentReceiptViewModel
    {
        ICommand deleteCard;

        SavedCardViewModel cardData = null;
        SelectPaymentReceiptDetalsViewModel selectPaymentReceipt;
        public SendMeteringDeviceValuesViewModel[] meteringDevices;
        public bool hasMeterPoints = false;

        bool ceanPay;

        public string paymentSystemTitle;

        PaidPlatformDescriptionViewModel paymentSystemDescription;

        bool WasSendToday(MeteringDevice meteringDevice)
        {
            return false;
        }

        public async Task Load(Action onFinish)
        {
        }

        /// <summary>
        /// Asks for confirmation first; only the Ok button calls the API, under the global loading
        /// indicator, and then shows the result text with an Ok that reloads the card state.
        /// </summary>
        public ICommand DeleteCard => deleteCard ?? (deleteCard = new Command(async () =>
        {
            var messagePageButtons = new MessagePageButton[]
            {
                MessagePageButton.Ok(async () => await GlobalLoadingAction(new CancellationTokenSource(), async token =>
                    await api.DeleteCard(token), async result =>
                {
                    var messagePageButton = new MessagePageButton[]
                    {
                        MessagePageButton.Ok(async () => await ReloadCard())
                    };

                    await Navigator.MessagePage("Удаление карты", result, messagePageButton);
                }, null)),
                MessagePageButton.Cansel()
            };

            await Navigator.MessagePage("Отвязка карты", "При отвязке банковской карты для всех лицевых счетов будет отключен автоплатёж (при его наличии), продолжить?", messagePageButtons);
        }));

        async Task ReloadCard()
        {
            // Needs a selected receipt: it reads the platform type from selectPaymentReceipt,
            // which OnSelectDatals sets before calling this.
            await LoadingAction(new CancellationTokenSource(), async token => await api.GetPaymentCard(token, selectPaymentReceipt.PaidPlatformDetals.Type),
            async cardResponse => CardData = new SavedCardViewModel(cardResponse));
        }

        public SavedCardViewModel CardData
        {
            // A null card, as set when nothing payable is selected, reads back as
            // SavedCardViewModel.Default.
            get => cardData ?? SavedCardViewModel.Default;
            set => SetProperty(ref cardData, value);
        }

        /// <summary>
        /// Runs on every Selected flip anywhere in the tree. Example: with A selected, the user
        /// selects B; this call proceeds with B, then UnselectOther clears A, and A's own call
        /// (value false) returns early because B is still selected. Deselecting the only selected
        /// node proceeds and resets all state.
        /// </summary>
        private async void OnSelectDatals(SelectPaymentReceiptDetalsViewModel sourse, bool value)
        {
            var isSelectAny = Detals.SelectMany(d => d.ToFlatCollection()).Any(d => d.Selected);

            if (!value & isSelectAny) return;

            // By this point isSelectAny equals value, so payment is enabled only when sourse is
            // being selected and has a platform type other than None.
            CeanPay = isSelectAny && sourse.PaidPlatformDetals != null && sourse.PaidPlatformDetals.Type != PaidPlatforms.None;

            if (CeanPay)
            {
                selectPaymentReceipt = sourse;

                PaymentSystemDescription = new PaidPlatformDescriptionViewModel(baseUrl, sourse.PaidPlatformDetals.PaidPlatformDescription);
                PaymentSystemTitle = sourse.PaidPlatformDetals.Title;

                // Each meter gets this view model's WasSendToday and Load as its sent-today check
                // and reload hooks.
                MeteringDevices = sourse.MeteringDevices.Select(d => new SendMeteringDeviceValuesViewModel(api, d, WasSendToday, Load)).ToArray();
                HasMeterPoints = sourse.HasMeterPoints;
            }
            else
            {
                HasMeterPoints = false;
                selectPaymentReceipt = null;
                PaymentSystemDescription = null;
                PaymentSystemTitle = null;
                MeteringDevices = null;
            }

            // Summ and CurrentSum have no backing field of their own, so their change is raised by
            // hand after selectPaymentReceipt changes.
            OnPropertyChanged(nameof(Summ));
            OnPropertyChanged(nameof(CurrentSum));

            // Runs after selectPaymentReceipt is set, so the nested false callbacks from cleared
            // nodes find a selection and return early.
            foreach (var item in Detals)
                item.UnselectOther(sourse, value);

            if (CeanPay)
            {
                await ReloadCard();
            }
            else
            {
                CardData = null;
            }
        }

        public SendMeteringDeviceValuesViewModel[] MeteringDevices
        {
            get => meteringDevices;
            set => SetProperty(ref meteringDevices, value);
        }

        public bool HasMeterPoints
        {
            get => hasMeterPoints;
            set => SetProperty(ref hasMeterPoints, value);
        }

        public bool CeanPay
        {
            get => ceanPay;
            set => SetProperty(ref ceanPay, value);
        }

        public string PaymentSystemTitle
        {
            get => paymentSystemTitle;
            set => SetProperty(ref paymentSystemTitle, value);
        }

        public PaidPlatformDescriptionViewModel PaymentSystemDescription
        {
            get => paymentSystemDescription;
            set => SetProperty(ref paymentSystemDescription, value);
        }

        public string Summ => selectPaymentReceipt?.Summ;

        public decimal? CurrentSum
        {
            get => selectPaymentReceipt?.CurrentSum;
            set
            {
                // A null value, or having no selection, leaves the sum unchanged.
                if (selectPaymentReceipt != null && value != null)
                    selectPaymentReceipt.CurrentSum = value.Value;
            }
        }

        /// <summary>
        /// Writes the meter's new reading into the one of eight Sch slots that matches its id. The
        /// record is passed by ref, so the write reaches the caller's record even if BasketRecord
        /// is a value type. An unknown id throws, which in Next stops the lambda before the basket
        /// is posted.
        /// </summary>
        void SetMeterValues(ref BasketRecord basketRecord, SendMeteringDeviceValuesViewModel meteringDevice)
        {
            switch (meteringDevice.Id)
            {
                case MeteringDeviceId.WaterHotPointOne:
                    basketRecord.Sch1 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterHotPointTwo:
                    basketRecord.Sch2 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterCalForCoHotRecircOnePointOne:
                    basketRecord.Sch3 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterCalForCoHotRecircOnePointTwo:
                    basketRecord.Sch4 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterColdPointPointOne:
                    basketRecord.Sch5 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterColdPointPointTwo:
                    basketRecord.Sch6 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterColdRecircPointOne:
                    basketRecord.Sch7 = meteringDevice.NewValue;
                    break;

                case MeteringDeviceId.WaterColdRecircPointTwo:
                    basketRecord.Sch8 = meteringDevice.NewValue;
                    break;

                default:
                    throw new Exception("Не найден код прибора учета.");
            }
        }

        ICommand next;

        readonly int finId;
        readonly int occId;

        /// <summary>
        /// Expects a selection made through OnSelectDatals: selectPaymentReceipt, CurrentSum, the
        /// parsed Summ and meteringDevices are all read from it. UserPrice is the amount the user
        /// entered; RequeredPrice is the receipt's sum text parsed to decimal.
        /// </summary>
        public ICommand Next => next ?? (next = new Command(async () =>
        {
            await GlobalLoadingAction(new CancellationTokenSource(), async token =>
            {
                var basketRecord = new BasketRecord();
                basketRecord.OrganizationInn = selectPaymentReceipt.OrganizationInn;
                basketRecord.UserPrice = CurrentSum.Value;
                basketRecord.RequeredPrice = Extentions.TryParseDecimal(Summ).Value;

                foreach (var meteringDevice in meteringDevices)
                    SetMeterValues(ref basketRecord, meteringDevice);

                // ServiceTypeId arrives as a string and is parsed here; Int32.Parse throws on
                // non-numeric text.
                basketRecord.ServiceTypeId = Int32.Parse(selectPaymentReceipt.ServiceTypeId);
                basketRecord.FinId = finId;
                basketRecord.OccId = occId;

                var basketRequest = new BasketReqest {PaidPlatform = selectPaymentReceipt.PaidPlatform, BasketRecord = basketRecord };
                return await api.PostBaskets(token, basketRequest);
            }, async data =>
            {
                OwnPayguideWeb.IWebViewModel webViewModel = null;
                // Only the A3 and Acquirer4 payment guides open a web page; any other value
                // returns without navigating or showing a message.
                switch (data.Payguide)
                {
                    default:
                        return;

                    case Payguides.A3:
                        webViewModel = OwnPayguideWeb.PayguideWebViewFuctory.Create(Title, data.A3Payguide);
                        break;

                    case Payguides.Acquirer4:
                        webViewModel = OwnPayguideWeb.PayguideWebViewFuctory.Create(Title, data.PayguideAcquirer4Data);
                        break;
                }

                // This is reached only for the two known guides, so the error shows just when the
                // factory returns null.
                if(webViewModel!=null)
                {
                    await Navigator.ToPage(new Views.WebView { BindingContext = webViewModel }, true);
                }
                else
                {
                    await Navigator.ErrorMessage("Платежная система не найдена.");
                }
            }, null);
        }));

        public ObservableCollection<SelectPaymentReceiptDetalsViewModel> Detals => new ObservableCollection<SelectPaymentReceiptDetalsViewModel>(detalsViewModels);

        SelectPaymentReceiptDetalsViewModel[] detalsViewModels;

        readonly Services.Api api;
        readonly string baseUrl;

        public SelectPaymentReceiptViewModel(bool isHistory, Services.Api api, PaymentReceipt model, string baseUrl, string finName) : base(isHistory, api, model, "")
        {
            Title = $"Оплата ЖКУ за {finName}, лицевой счет № {model.OccId} ({model.Addres})";
            finId = model.FinId;
            occId = model.OccId;

            if (model.Detals != null)
            {
                // The isNotFirst index counts only the kept details, so the first detail that has
                // a platform is the one marked first.
                detalsViewModels = model.Detals.Where(d => d.PaidPlatform != null && d.PaidPlatform.Type != PaidPlatforms.None)
                    .Select((d, i) => new SelectPaymentReceiptDetalsViewModel(d, finName, OnSelectDatals, (i > 0))).ToArray();
            }
            else
            {
                detalsViewModels = new SelectPaymentReceiptDetalsViewModel[0];
            }

            this.api = api;
            this.baseUrl = baseUrl;
        }
    }
}
