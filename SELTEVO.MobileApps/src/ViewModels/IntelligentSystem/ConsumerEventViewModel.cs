/*
 * Fetches consumer events for a date range and shows them as a filterable three-column table for
 * binding. From and To are bindable properties. The Load command and LoadContent run the same
 * fetch, and each finished fetch replaces Events with a new table, which raises a change
 * notification.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ConsumerEventViewModel : BaseViewModel, IPageBindingContent
    {
        public DateTime From
        {
            get => from;
            set => SetProperty(ref from, value);
        }
        public DateTime To
        {
            get => to;
            set => SetProperty(ref to, value);
        }

        public ITable Events
        {
            get => events;
            set => SetProperty(ref events, value);
        }
        public System.Windows.Input.ICommand Load => load;

        private DateTime from;
        private DateTime to;
        private readonly AbonentClientApi client;
        private ITable events;
        private System.Windows.Input.ICommand load;


        public ConsumerEventViewModel(AbonentClientApi client)
        {
            this.client = client;
            // By default the range runs from midnight today up to the moment the view model is
            // created.
            From = DateTime.Today;
            To = DateTime.Now;
            load = new Command(async () => await LoadContent());
        }
        #region IPageBindingContent
        public async Task LoadContent()
        {            
            // Each load gets a new cancellation source. GetEvents receives its token along with
            // the current From and To, and the returned events go to the callback that builds the
            // table.
            await LoadingAction(new System.Threading.CancellationTokenSource(), 
                async token => await client.GetEvents(token,From,To),
                async objs =>
                {
                    // The columns are the date as day.month.year with 24-hour time to the second,
                    // the event type and the description.
                    Events = new FiltredTable<ConsumerEvent>(objs,
                        new FiltredColumn<ConsumerEvent>("Дата",(obj,index)=>obj.eventDt.ToString("dd.MM.yyyy HH:mm:ss")),
                        new FiltredColumn<ConsumerEvent>("Событие",(obj,index)=>obj.eventType),
                        new FiltredColumn<ConsumerEvent>("Описание",(obj,index)=>obj.description));
                });
        }
        #endregion
    }
}
