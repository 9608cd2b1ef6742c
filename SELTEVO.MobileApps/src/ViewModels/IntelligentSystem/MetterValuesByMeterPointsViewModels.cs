/*
 * Shows the energy values of one meter point over a time window as a table with a label column
 * followed by one column per parameter. LoadContent fetches the data with GetMeterpointEnergy, and
 * MetterValuesHelper reshapes it into rows and column titles. Column i of the table reads element
 * i of each row's Values. From and To default to midnight today and the current time.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class MetterValuesByMeterPointsViewModels : BaseViewModel, IPageBindingContent
    {
        private DateTime from;
        public DateTime From { get => from; set => SetProperty(ref from, value); }

        private DateTime to;
        public DateTime To { get => to; set => SetProperty(ref to, value); }

        private readonly MetterPoint metterPoint;
        private readonly ScaleSetting scaleSetting;
        private readonly AbonentClientApi client;

        private ITable values;
        public ITable Values { get => values; set => SetProperty(ref values, value); }

        private ICommand load;
        public ICommand Load => load;

        public MetterValuesByMeterPointsViewModels(MetterPoint metterPoint, ScaleSetting scaleSetting, AbonentClientApi client)
        {
            this.metterPoint = metterPoint;
            this.scaleSetting = scaleSetting;
            this.client = client;

            From = DateTime.Today;
            To = DateTime.Now;

            load = new Command(async () => await LoadContent());
        }

        public async Task LoadContent()
        {
            await LoadingAction(
               new CancellationTokenSource(),
               async (ct) => await client.GetMeterpointEnergy(ct, From, To, metterPoint.id),
               async (objs) =>
               {
                   // Rows is a lazy iterator; ToArray runs it once here so the table gets a fixed
                   // set of rows.
                   var helper = new MetterValuesHelper(objs);
                   var rows = helper.Rows(scaleSetting).ToArray();

                   // The index overload of Select captures each column's position i. Titles and
                   // row values come from the same helper in the same order, with the label first,
                   // so position i in both refers to the same parameter.
                   var columns = helper.ColumnsTitles(scaleSetting)
                        .Select((c, i) => new FiltredColumn<HelperColumns>(c, (o, rowIndex) => 
                        {
                            var value = o.Values[i];
                            // Position 0 holds the tariff-zone and period label string, so it is
                            // shown as is. Every other position holds the matching energy record,
                            // or its default when none was found, and is formatted through
                            // ToScale.
                            return i == 0 ? value.ToString() : o.Values[i].ToScale(scaleSetting, true) ;
                        }))
                        .ToArray();

                   Values = new FiltredTable<HelperColumns>(rows, columns);
               });
        }
    }
}
