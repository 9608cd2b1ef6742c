/*
 * Loads the metering-value history for one personal account and groups it by financial year for
 * display. Load fetches the records for the stored account id and wraps each one as a
 * MeteringDeviceValuesHistoryViewModel. It then hands them to FinYear.ParseByYears, keyed on words
 * of each FinName.
 */
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MeteringDevicesValuesHistoryViewModel : BaseViewModel
    {
        private readonly Api api;
        private readonly int occId;
        private readonly string addres;
        private List<MeteringDeviceValuesHistoryViewModelFinYear> items;

        public List<MeteringDeviceValuesHistoryViewModelFinYear> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public int OccId => occId;
        public string Addres => addres;

        public MeteringDevicesValuesHistoryViewModel(Api api, int occId, string addres)
        {
            this.api = api;
            this.occId = occId;
            this.addres = addres;
        }

        public async Task Load()
        {
            await LoadingAction<IEnumerable<MeteringDevicesValuesHistory>>(new CancellationTokenSource(),
                async (token) => await api.GetMeteringDevicesValuesHistory(token, occId),
                async (records) =>
                {
                    // A null result leaves Items as it was rather than clearing it.
                    if (records != null)
                    {
                        var items = records.Select(r => new MeteringDeviceValuesHistoryViewModel(api, addres, r));
                        // The year key is the last word of FinName and the month key the first, so
                        // "MARCH 2021" gives year "2021" and month "MARCH".
                        Items = FinYear<MeteringDeviceValuesHistoryViewModel>.ParseByYears<MeteringDeviceValuesHistoryViewModelFinYear>(items,
                            item => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last(),
                            item => item.FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First(), occId, addres).ToList();
                    }
                });
        }
    }

    /// <summary>
    /// Closes the generic FinYear over this view model, so it can be the type argument of
    /// ParseByYears and the element type of Items.
    /// </summary>
    public class MeteringDeviceValuesHistoryViewModelFinYear : FinYear<MeteringDeviceValuesHistoryViewModel>
    {
    }
}
