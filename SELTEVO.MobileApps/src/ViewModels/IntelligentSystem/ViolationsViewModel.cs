/*
 * Shows the violation events of one metering point as a filterable table. LoadContent requests the
 * events for the metering point's id. It then builds a new table with date, event and description
 * columns and assigns it to Violations. The Load command runs the same request again on demand.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using ApiClasses.Piramida;

using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ViolationsViewModel : BaseViewModel, IPageBindingContent
    {
        readonly MetterPoint metterPoint;
        readonly AbonentClientApi client;

        public ViolationsViewModel(MetterPoint metterPoint, AbonentClientApi client)
        {
            this.metterPoint = metterPoint;
            this.client = client;
        }

        ITable violations;
        public ITable Violations
        {
            get
            {
                return violations;
            }
            set
            {
                SetProperty(ref violations, value);
            }
        }

        public async Task LoadContent()
        {
            await LoadingAction(new CancellationTokenSource(), 
                async (token) => await client.GetViolationevents(token, metterPoint.id), async (objs) =>
            {
                // The table is replaced on each load, so the bound view is notified through
                // SetProperty. Dates are shown to the second in day.month.year order.
                Violations = new FiltredTable<Violation>(objs, new FiltredColumn<Violation>[]
                {
                    new FiltredColumn<Violation>("Дата", (obj, index) => obj.eventDt.ToString("dd.MM.yyyy HH:mm:ss")),
                    new FiltredColumn<Violation>("Событие", (obj, index) => obj.eventType),
                    new FiltredColumn<Violation>("Описание", (obj, index) => obj.description)
                });
            });
        }

        ICommand load;

        /// <summary>
        /// The command is created once on first access and runs the same load each time it is
        /// invoked.
        /// </summary>
        public ICommand Load => load ?? (load = new Command(async () => await LoadContent()));
    }
}
