/*
 * Builds the view models for a personal account's payment history. PaymentHistorysViewModel.Load
 * asks the API for past receipts, sorts them newest period first, wraps each in
 * PaymentReceiptViewModel and groups them into PaymentReceiptViewModelFinYear buckets through
 * FinYear.ParseByYears, keyed by the last word of each period name. The other classes wrap single
 * payments, grouped periods and meter readings. PaymentWebHistoryViewModel can also download a
 * payment's receipt as a PDF and save it.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PaymentReceiptViewModelFinYear : FinYear<PaymentReceiptViewModel>
    {

    }

    /// <summary>
    /// A bucket of items that share a year, also carrying a month plus the account id and address,
    /// which are copied into every bucket.
    /// </summary>
    public class FinYear<TItem>
    {
        List<TItem> items;
        public List<TItem> Items { get => items; set => items = value; }
		string year;
		public string Year { get => year; set => year = value; }

		string month;
		public string Month { get => month; set => month = value; }
    	int occId;
        public int OccId { get => occId; set => occId = value; }
		string addres;
		public string Addres { get => addres; set => addres = value; }

        /// <summary>
        /// Groups items by the year string, keeping groups in the order their first item appears;
        /// Month comes from the first item of each group. For example, input with periods in years
        /// A, A, B gives two buckets: first A, holding two items with its month taken from the
        /// first of them, then B with one.
        /// </summary>
        public static IEnumerable<TResult> ParseByYears<TResult>(IEnumerable<TItem> items, 
            Func<TItem, string> selectYear,  Func<TItem, string> selectMonth, 
            int occId, string addres) where TResult : FinYear<TItem>, new()
		{
			return items.GroupBy((item) => selectYear(item)).Select(g => new TResult
			{
				Year = g.Key,
				Month = selectMonth(g.First()),
				Items = g.ToList(),
				Addres = addres,
				OccId = occId
			});
		}
	}

	public class PaymentHistoryGroupViewModel : BaseViewModel
	{
		string occId;
		public string OccId { get => occId; set => occId = value; }

		string addres;
		public string Addres { get => addres; set => addres = value; }
		/// <summary>
		/// FinId is nullable, but the constructor sets it from a non-null int.
		/// </summary>
		public int? FinId { get; private set; }

		string finName;

		public string FinName { get => finName; set => finName = value; }

        public string Month
        {
            get
            {
                // Returns an empty string for a missing name. Otherwise the first space-separated
                // word is lower-cased, then title-cased in the current culture, so a name starting
                // with MARCH gives March.
                if (FinName == null)
                    return "";

                string month = FinName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).First();
                return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(month.ToLower());
            }
        }

        PaymentHistoryViewModel[] organization;
        public PaymentHistoryViewModel[] Organization { get => organization; set => SetProperty(ref organization, value); }

        /// <summary>
        /// Adds Summ over all organizations; when the array is null, the text falls back to a "no
        /// data" message.
        /// </summary>
        public string Total => Organization?.Sum((d) => d.Summ).ToString() ?? "нет данных";

        public PaymentHistoryGroupViewModel(int finId,
		string finName,
        string occId, 
        string addres, 
        PaymentHistoryViewModel[] organization)
        {
			OccId = occId;
            Addres = addres;
            Organization = organization;
            FinId = finId;
            FinName = finName;
        }
    }

	/// <summary>
	/// Groups one period's web payments; FinPeriods is a plain auto-property that raises no change
	/// notification.
	/// </summary>
	public class PaymentWebHistoryGroupViewModel : BaseViewModel
	{
        string occId;
		public string OccId { get => occId; set => occId = value; }
		string addres;
		public string Addres { get => addres; set => addres = value; }
		
		public int? FinId { get; private set; }
		string finName;
		public string FinName { get => finName; set => finName = value; }

		public List<PaymentWebHistoryViewModel> FinPeriods { get; set; }

		public PaymentWebHistoryGroupViewModel(int finId,
            string finName,
            string occId,
            string addres,
			List<PaymentWebHistoryViewModel> finPeriods)
		{
			OccId = occId;
			Addres = addres;
			FinId = finId;
			FinName = finName;
            FinPeriods = finPeriods;
		}


		public string Month
		{
			get
			{
				if (FinName == null)
					return "";

				// Same rule as PaymentHistoryGroupViewModel.Month.
				string month = FinName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).First();
				return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(month.ToLower());
			}
		}
    }

	public class PaymentHistorysViewModel : BaseViewModel
	{
		readonly Api api;
		int occId;
		readonly string addres;

        public int OccId => occId;
		public string Addres => addres;

		List<PaymentReceiptViewModelFinYear> items;
		public List<PaymentReceiptViewModelFinYear> Items
		{
			get => items; set => SetProperty(ref items, value);
		}

        ICommand refresh;
        public ICommand Refresh => refresh;

		public PaymentHistorysViewModel(Api api, int occId, string addres)
		{
            this.api = api;
            this.occId = occId;
			this.addres = addres;


            // The command reruns Load, which replaces Items with a newly grouped list.
            refresh = new Command(async () => { await Load(); });
        }

        public async Task Load()
        {
            await this.LoadingAction(new CancellationTokenSource(), async (token)=> 
            await api.GetPaymentReceipt(token, 
            ResultType.Default,
            true,
            occId,
            -1),

            (paymentReceiptHistory) =>
            {
				// Sorting by FinId descending before grouping puts the newest year first and makes
				// each bucket's Month the latest period of that year. The year is the last word of
				// FinName and the month its first word.
				Items = FinYear<PaymentReceiptViewModel>.ParseByYears<PaymentReceiptViewModelFinYear>(paymentReceiptHistory.OrderByDescending((d)=> d.FinId).Select(d => new PaymentReceiptViewModel(
					isHistory: true, 
				api,
				d,
				"История начислений")),
				(item) => item.FinName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Last(),
				(item) => item.FinName.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).First(),
                    occId, addres).ToList();
            }
            );
        }
	}

    /// <summary>
    /// A read-only wrapper over one PaymentHistory row; only Summ adds logic.
    /// </summary>
    public class PaymentHistoryViewModel : BaseViewModel
	{
		readonly PaymentHistory model;

		public int OccId => model.OccId;
		public int FinId => model.FinId;
		public string FinName => model.FinName;
		public string OrganizationName => model.OrganizationName;
		public string Value => model.Value;

		/// <summary>
		/// GetValueOrDefault turns a null parse result into zero.
		/// </summary>
		public decimal Summ => Value.TryParseDecimal().GetValueOrDefault();

		public PaymentHistoryViewModel(PaymentHistory model)
		{
			this.model = model;
		}
	}

	public class PaymentWebHistoryMeterViewModel : BaseViewModel
	{
		PaymentWebHistoryMeter meter;
		public PaymentWebHistoryMeterViewModel(PaymentWebHistoryMeter meter)
		{
			this.meter = meter;
		}

		public string Id
		{
			get
			{
				string mId = "";
				// Maps the meter type to a string code from 1 to 8; any other type leaves the code
				// empty.
				switch (meter.Id)
				{
                    case MeteringDeviceId.HWater:
                        mId = "1";
                        break;
                    case MeteringDeviceId.CWater:
                        mId = "2";
						break;
                    case MeteringDeviceId.OPower_T1:
                        mId = "3";
                        break;
                    case MeteringDeviceId.OPower_T1T2:
                        mId = "4";
						break;
                    case MeteringDeviceId.OPower_T1T2T3:
                        mId = "5";
						break;
                    case MeteringDeviceId.Gas:
                        mId = "6";
						break;
                    case MeteringDeviceId.HeatCarrier:
                        mId = "7";
						break;
                    case MeteringDeviceId.Drainage:
                        mId = "8";
						break;
				}
				return mId;
			}
		}
		public string Value => meter.Value;
	}

	public class PaymentWebHistoryViewModel : BaseViewModel
	{


		readonly Api api;
		readonly PaymentWebHistory model;
        public string FinName { get; set; }

        public int OccId => model.OccId;
        public int FinId => model.FinId;
        public decimal Value => model.Value;
        public int ServiceTypeId => model.ServiceTypeId;
        public System.DateTime DateRegistered => model.DateRegistered;
        public string Bank => model.Bank;
        public string TrxId => model.TrxId;
        public int Id => model.Id;
        public List<PaymentWebHistoryMeterViewModel> Meters { get; set; }

		public PaymentWebHistoryViewModel(string finName, Api api, PaymentWebHistory model)
		{
			this.model = model;
            FinName = finName;
			this.api = api;
			// Meter readings are wrapped once, here at construction, not on each read.
			Meters = model.Meters.Select((meter)=> new PaymentWebHistoryMeterViewModel(meter)).ToList();
        }

		ICommand save;

		/// <summary>
		/// Created on first read. It requests this payment's record as a PDF, decodes the Data of
		/// the first record from Base64 and saves it in a fixed folder, under a name ending with
		/// the payment Id. A null result shows a no-data error instead.
		/// </summary>
		public ICommand Save => save ?? (save = new Command(async () =>
		{
            await this.GlobalLoadingAction(new System.Threading.CancellationTokenSource(),
                     async (token) => await api.GetPaymentWebHistory(token, OccId,
                                                                      Id, ResultType.AsPDF),
                     async (records) =>
                     {
                         if (records != null)
                         {
                             string foldername = "Сведения об оплате";
                             byte[] data = System.Convert.FromBase64String(records.First().Data);
                             await FileMeneger.Save(foldername, $"{foldername} чек {Id}", ".PDF", data);
                         }
                         else
                             await Navigator.ErrorMessage("Нет данных для отображения.");
                     },
                     null
                 );
        }));
    }
}
