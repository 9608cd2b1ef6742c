/*
 * Lists the meters of one linked account and tracks which readings were already sent today. Each
 * meter view model receives this class's WasSendToday and Load, so sending any one reading reloads
 * the flags for all meters. Load marks every meter Loading, fetches the flags for the account's
 * OccId, stores them, runs the callback and marks the meters Normal.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SendMeteringDevicesValuesViewModel : BaseViewModel
    {
        LinkedAccount account;

        IEnumerable<WasMeterValueSendToday> wasMetersValuesSendToday;

        ObservableCollection<SendMeteringDeviceValuesViewModel> meteringDevices;

        public string Addres => account.Addres;

        public int OccId => account.OccId;

        readonly Api api;

        bool WasSendToday(MeteringDevice meteringDevice)
        {
            // Matches on both meter id and counter serial, where two missing serials match. With
            // no data loaded yet, or no match, this gives "not sent".
            return wasMetersValuesSendToday?.FirstOrDefault(d => d.Id == meteringDevice.Id && d.CounterSerial == meteringDevice.CounterSerial)?.WasSendToday ?? false;
        }

        public SendMeteringDevicesValuesViewModel(Api api, LinkedAccount account)
        {
            this.api = api;
            Account = account;
            // api is assigned before this line because each child is built with it.
            MeteringDevices = new ObservableCollection<SendMeteringDeviceValuesViewModel>(account.MeteringDevices.Select(d => new SendMeteringDeviceValuesViewModel(api, d, WasSendToday, Load)));
        }

        public LinkedAccount Account { get => account; set => SetProperty(ref account, value); }

        public ObservableCollection<SendMeteringDeviceValuesViewModel> MeteringDevices
        {
            get => meteringDevices;
            // The two derived properties depend on this list, so their change is raised together
            // with it.
            set => SetProperty(ref meteringDevices, value, onChanged: () =>
            {
                OnPropertyChanged(nameof(HasNotMeteringDevices));
                OnPropertyChanged(nameof(FotterHeigth));
            });
        }

        public bool HasNotMeteringDevices => MeteringDevices == null || MeteringDevices.Count == 0;

        /// <summary>
        /// Gives -1 while the list is null or empty, and 0 otherwise.
        /// </summary>
        public double FotterHeigth => HasNotMeteringDevices ? -1 : 0;

        void RefreshMeteringDevicesStates(States state)
        {
            MeteringDevices?.ForEach(i => i?.RefreshState(state));
        }

        public Task Load(Action onFinish = null)
        {
            // Task.Run moves the whole load onto a thread pool thread.
            return Task.Run(async () =>
            {
                RefreshMeteringDevicesStates(States.Loading);

                await LoadingAction(new CancellationTokenSource(), async token => await api.WasMeterValueSendToday(token, account.OccId), data =>
                {
                    wasMetersValuesSendToday = data;

                    // onFinish runs before the states return to Normal; a meter's send flow passes
                    // a callback here that re-raises WasSendToday.
                    onFinish?.Invoke();

                    RefreshMeteringDevicesStates(States.Normal);
                });                
            });
        }
    }
}
