/*
 * Loads a meter point's hardware events between From and To and shows them as a four-column
 * filterable table. Unlike the profile view, From and To are stored as given, so the default range
 * runs from midnight today to the current time. Each load creates a new CancellationTokenSource
 * and replaces the whole Events table.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class EventsViewModel : BaseViewModel, IPageBindingContent
	{
		DateTime from;
		DateTime to;
		readonly MetterPoint metterPoint;
		readonly AbonentClientApi client;
		ITable events;
		ICommand load;

		public DateTime From { get => from; set => SetProperty(ref from, value); }
		public DateTime To { get => to; set => SetProperty(ref to, value); }
		public ITable Events { get => events; set => SetProperty(ref events, value); }
		public ICommand Load { get => load; }

		public EventsViewModel(MetterPoint metterPoint, AbonentClientApi client)
		{
			this.metterPoint = metterPoint;
			this.client = client;
			From = DateTime.Today;
			To = DateTime.Now;
			load = new Command(async () => await LoadContent());
		}
		public async Task LoadContent()
		{
			// The columns are date with seconds, event type, caller and description, each read
			// from one HardwareEvent.
			await LoadingAction(new CancellationTokenSource(), async (token) => await client.GetMeterpointEvents(token, metterPoint.id, From, To),
				async (objs) => Events = new FiltredTable<HardwareEvent>(objs, new FiltredColumn<HardwareEvent>("Дата", (obj, index) => obj.eventDt.ToString("dd.MM.yyyy HH:mm:ss")),
				new FiltredColumn<HardwareEvent>("Событие", (obj, index) => obj.eventType),
				new FiltredColumn<HardwareEvent>("Инициатор", (obj, index) => obj.caller),
				 new FiltredColumn<HardwareEvent>("Описание", (obj, index) => obj.description)));

		}
	}
}
