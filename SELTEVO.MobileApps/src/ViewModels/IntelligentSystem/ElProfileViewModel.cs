/*
 * Loads a meter point's consumption profile for one parameter over a date range and shows it both
 * as a filterable table and as item groups. Load and LoadContent request the profile for From, To
 * and SelectParametr. ElectricityConsumptionHelper then turns the response into rows, column
 * formatters and groups.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class ElProfileViewModel : BaseViewModel, IPageBindingContent
	{
		readonly AbonentClientApi client;
		readonly MetterPoint metterPoint;
		readonly ScaleSetting scaleSetting;
		ParamertDescription selectParametr;
		DateTime from;
		DateTime to;
		ParamertDescription[] paramertDescriptions;
		ITable electricityConsumption;
		ItemsGroup[] groups;
		ICommand load;

		public ElProfileViewModel(AbonentClientApi client, MetterPoint metterPoint, ScaleSetting scaleSetting, ParamertDescription[] paramertDescriptions)
		{
			this.client = client;
			this.metterPoint = metterPoint;
			ParamertDescriptions = paramertDescriptions;
			this.scaleSetting = scaleSetting;
			// Both setters normalise their input, so the default range runs from midnight today to
			// 23:59:59 today.
			From = DateTime.Today;
			To = DateTime.Now;
			load = new Command(async () => await LoadContent());
		}
		public ParamertDescription SelectParametr
		{
			// When nothing is selected, the first description is used, and the request relies on
			// this.
			get => selectParametr ?? ParamertDescriptions?.FirstOrDefault();
			set => SetProperty(ref selectParametr, value);
		}
		public DateTime From
		{
			get => from;
			// The time part is dropped, so From always starts at midnight.
			set => SetProperty(ref from, value.Date);
		}
		public DateTime To
		{
			get => to;
			// The end of the range is moved to 23:59:59 of the chosen day, so that whole day is
			// included.
			set => SetProperty(ref to, value.Date + new TimeSpan(23, 59, 59));
		}
		public ParamertDescription[] ParamertDescriptions { get => paramertDescriptions; set => SetProperty(ref paramertDescriptions, value); }
		public ITable ElectricityConsumption { get => electricityConsumption; set => SetProperty(ref electricityConsumption, value); }
		public ItemsGroup[] Groups { get => groups; set => SetProperty(ref groups, value); }
		public ICommand Load { get => load; }
		public async Task LoadContent()
	=> await LoadingAction(new System.Threading.CancellationTokenSource(), async (token) => await client.GetMeterPointProfile(token, From, To, metterPoint.id, SelectParametr.id),
		async (electricityConsumption) =>
		{
			var helper = new ElectricityConsumptionHelper(electricityConsumption);
			var rows = helper.Rows(scaleSetting).ToArray();
			// Each formatter captures its column index i. Column 0 can be cast to DateTime because
			// Rows puts the timestamp there. The other cells are passed through ToScale with the
			// same setting.
			var columns = helper.ColumnsTitles(scaleSetting).Select((c, i) => new FiltredColumn<HelperColumns>(c, (o, rowIndex) =>
			  {
				  var v = o.Values[i];
				  if (i == 0)
					  return ((DateTime)v).ToString("dd.MM.yyyy HH.mm.ss");
				  return o.Values[i].ToScale(scaleSetting);
			  })).ToArray();
			// ToGroups enumerates Rows again, so the profile is reshaped twice from the same
			// response.
			Groups = helper.ToGroups(scaleSetting).ToArray();
			ElectricityConsumption = new FiltredTable<HelperColumns>(rows, columns);
		});

	}
}
