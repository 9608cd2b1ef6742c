/*
 * Loads average and maximum power for one meter point over a user-chosen time window and shows the
 * result as a filterable table. The Load command runs LoadContent. LoadContent hands LoadingAction
 * two delegates: one calls GetMaxavgPower with From, To and the point ids, and the other builds
 * Values from the fetched objects. From starts at midnight today and To at the current time, so
 * the first load covers today so far.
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
    public class MaximumPowerViewModel : BaseViewModel, IPageBindingContent
    {
        private DateTime from;
        public DateTime From { get => from; set => SetProperty(ref from, value); }

        private DateTime to;
        public DateTime To { get => to; set => SetProperty(ref to, value); }

        /// <summary>
        /// Holds exactly one point. It is an array only because GetMaxavgPower takes an array of
        /// ids, which LoadContent builds with Select.
        /// </summary>
        private readonly MetterPoint[] metterPoints;
        private readonly AbonentClientApi client;
        private readonly ScaleSetting scaleSetting;

        private ITable values;
        public ITable Values { get => values; set => SetProperty(ref values, value); }

        private ICommand load;
        public ICommand Load => load;

        public MaximumPowerViewModel(AbonentClientApi client, MetterPoint metterPoint, ScaleSetting scaleSetting)
        {
            this.metterPoints = new[] { metterPoint };
            this.client = client;
            this.scaleSetting = scaleSetting;

            From = DateTime.Today;
            To = DateTime.Now;

            load = new Command(async () => await LoadContent());
        }

        public async Task LoadContent()
        {
            // Each call creates a fresh CancellationTokenSource for this load, and the class keeps
            // no reference to it.
            await LoadingAction(
               new CancellationTokenSource(),
               async (ct) => await client.GetMaxavgPower(ct, From, To, metterPoints.Select(m => m.id).ToArray()),
               async (objs) =>
               {
                   // The same unit suffix goes on both power headers, so with a measurePrefixItem
                   // of "к" both headers end in ", кВт".
                   string measure = ", " + scaleSetting.measurePrefixItem + "Вт";

                   // Every load replaces Values with a new table holding one row per response
                   // object and five columns. A null maxPowerDt shows a fixed no-data text instead
                   // of a formatted timestamp.
                   Values = new FiltredTable<GetMaxavgPowerResponse>(objs, new[]
                   {
                        new FiltredColumn<GetMaxavgPowerResponse>("Точка учета", (obj, index) => obj.meterPointCaption),
                        new FiltredColumn<GetMaxavgPowerResponse>("Прибор учета", (obj, index) => obj.meterCaption),
                        new FiltredColumn<GetMaxavgPowerResponse>("Средняя мощность" + measure, (obj, index) => obj.avgPower.ToScale(scaleSetting, true)),
                        new FiltredColumn<GetMaxavgPowerResponse>("Максимальная мощность" + measure, (obj, index) => obj.maxPower.ToScale(scaleSetting, true)),
                        new FiltredColumn<GetMaxavgPowerResponse>("Дата максимальной мощности", (obj, index) => obj.maxPowerDt?.ToString("dd.MM.yyyy HH:mm:ss") ?? "нет данных")
                   });
               });
        }
    }
}
