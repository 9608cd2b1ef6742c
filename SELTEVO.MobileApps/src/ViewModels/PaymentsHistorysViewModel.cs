/*
 * Loads a personal account's payment history from the API and groups it for display, once for
 * plain payments and once for web payments. PaymentsHistorysViewModel groups records by FinId.
 * PaymentsWebHistorysViewModel groups by the FinName text and sorts each group by DateRegistered.
 * Both then pass the groups to FinYear.ParseByYears, with selectors that take the last and the
 * first space-separated word of each group's FinName, and store the list in Items, whose setter
 * notifies the view. When the API returns null, Items keeps its previous value, which is null
 * before the first load.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PaymentsHistorysViewModel: BaseViewModel
    {
        private List<PaymentHistoryGroupViewModelFinGroup> items;

        public List<PaymentHistoryGroupViewModelFinGroup> Items
        {
            get
            {
                return items;
            }
            set
            {
                SetProperty(ref items, value);
            }
        }

        private readonly Api api;
        private readonly int occId;
        private readonly string addres;

        public int OccId { get => occId; }
        public string Addres { get => addres; }

        public PaymentsHistorysViewModel(Api api, int occId, string addres)
        {
            this.api = api;
            this.occId = occId;
            this.addres = addres;
        }

        public async Task Load()
        {
            await LoadingAction(new CancellationTokenSource(), async (token) =>
            {
                return await api.GetPaymentHistory(token, occId);
            }, async records =>
            {
                if (records != null)
                {
                    // Records with FinId values 5, 5 and 6 form two groups. Each group takes its
                    // display name from its first record.
                    var recordsGroup = records.GroupBy(r => r.FinId).Select(g =>
                    {
                        return new PaymentHistoryGroupViewModel(g.Key, g.First()?.FinName, occId.ToString(), addres,
                            g.Select(p => new PaymentHistoryViewModel(p)).ToArray());
                    });
                    // For a group whose FinName is "A B", the first selector yields "B" and the
                    // second yields "A". The account number and address are passed along to every
                    // year group.
                    Items = FinYear<PaymentHistoryGroupViewModel>.ParseByYears<PaymentHistoryGroupViewModelFinGroup>(recordsGroup, item => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last(), (item) => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First(), occId, addres).ToList();
                }
            });
        }
    }

    /// <summary>
    /// Both empty subclasses exist only to fix the type argument that ParseByYears creates.
    /// </summary>
    public class PaymentHistoryGroupViewModelFinGroup : FinYear<PaymentHistoryGroupViewModel>
    {

    }

    public class PaymentWebHistoryGroupViewModelFinGroup : FinYear<PaymentWebHistoryGroupViewModel>
    {

    }

    public class PaymentsWebHistorysViewModel : BaseViewModel
    {
        private List<PaymentWebHistoryGroupViewModelFinGroup> items;

        public List<PaymentWebHistoryGroupViewModelFinGroup> Items
        {
            get
            {
                return items;
            }
            set
            {
                SetProperty(ref items, value);
            }
        }

        private readonly Api api;
        private readonly int occId;
        private readonly string addres;

        public int OccId { get => occId; }
        public string Addres { get => addres; }

        public PaymentsWebHistorysViewModel(Api api, int occId, string addres)
        {
            this.api = api;
            this.occId = occId;
            this.addres = addres;
        }

        public async Task Load()
        {
            await LoadingAction(new CancellationTokenSource(), async (token) =>
            {
                return await api.GetPaymentWebHistory(token, occId, -1, ResultType.Html);
            }, async records =>
            {
                if (records != null)
                {
                    // Groups by the name text rather than by id, so records whose FinName differs
                    // only in spelling form separate groups. The FinId comes from each group's
                    // first record.
                    var recordsGroup = records.GroupBy(r => r.FinName).Select(g =>
                    {
                        return new PaymentWebHistoryGroupViewModel(g.First().FinId, g.Key, occId.ToString(), addres,
                            g.OrderBy(p => p.DateRegistered).Select(p => new PaymentWebHistoryViewModel(g.Key, api, p)).ToList());
                    });

                    Items = FinYear<PaymentWebHistoryGroupViewModel>.ParseByYears<PaymentWebHistoryGroupViewModelFinGroup>(recordsGroup,
                        item => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last(),
                        (item) => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First(), occId, addres).ToList();
                }
            });
        }
    }
}
