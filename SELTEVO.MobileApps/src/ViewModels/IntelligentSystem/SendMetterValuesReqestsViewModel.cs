/*
 * Lists the meter-reading requests submitted between two dates as a filterable table. The
 * constructor defaults the range to start at midnight today and end at the moment of construction.
 * LoadContent sends From and To to DataQueries and rebuilds Reqests from the response. Load runs
 * LoadContent again, so a range changed through the bound properties takes effect only when Load
 * is invoked.
 */
using SELTEVO.MobileApps.Models;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using ApiClasses.Piramida;

using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class SendMetterValuesReqestsViewModel : BaseViewModel, IPageBindingContent
    {
        DateTime from;
        public DateTime From
        {
            get
            {
                return from;
            }
            set
            {
                SetProperty(ref from, value);
            }
        }

        DateTime to;
        public DateTime To
        {
            get
            {
                return to;
            }
            set
            {
                SetProperty(ref to, value);
            }
        }

        readonly AbonentClientApi client;
        ITable reqests;
        public ITable Reqests
        {
            get
            {
                return reqests;
            }
            set
            {
                SetProperty(ref reqests, value);
            }
        }

        public SendMetterValuesReqestsViewModel(AbonentClientApi client)
        {
            this.client = client;

            // DateTime.Today has a zero time part, while DateTime.Now carries the current time. A
            // model built at 14:30 therefore covers 00:00 to 14:30 of the same day.
            From = DateTime.Today;
            To = DateTime.Now;
        }

        public async Task LoadContent()
        {
            // From and To are read when the call is made, so the values at that moment decide the
            // range.
            await LoadingAction(new CancellationTokenSource(), async (token) => 
                await client.DataQueries(token, From, To), async (objs) =>
                {

                    // A new table is assigned on each load instead of being updated in place.
                    // SetProperty then notifies the bound view of the change.
                    Reqests = new FiltredTable<DataQueriesResponse>(objs, new FiltredColumn<DataQueriesResponse>[]
                    {
                        new FiltredColumn<DataQueriesResponse>("Номер", (obj, index) => obj.id.ToString()),
                        new FiltredColumn<DataQueriesResponse>("Дата заявки", (obj, index) => obj.queryDate.ToString("dd.MM.yyyy HH:mm:ss")),
                        new FiltredColumn<DataQueriesResponse>("Точка учета", (obj, index) => obj.meterPointCaption),
                        new FiltredColumn<DataQueriesResponse>("Номер прибора учета", (obj, index) => obj.meterSerial),
                        new FiltredColumn<DataQueriesResponse>("Состояние", (obj, index) => obj.stateCaption),
                        new FiltredColumn<DataQueriesResponse>("Дата выполнения", (obj, index) => obj.completeDate?.ToString("dd.MM.yyyy HH:mm:ss") ?? "Нет данных"),
                        new FiltredColumn<DataQueriesResponse>("Комментарий", (obj, index) => obj.comment)
                    });
                });
        }

        ICommand load;

        /// <summary>
        /// The command is created on first access and cached, so the same instance is returned
        /// every time.
        /// </summary>
        public ICommand Load => load ?? (load = new Command(async () => await LoadContent()));
    }
}
