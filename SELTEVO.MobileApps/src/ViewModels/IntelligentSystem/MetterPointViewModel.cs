/*
 * Represents one meter point and owns one view model per section of that point's page. The
 * constructor builds all of them at once from the same client, scale setting and meter point, so
 * every section queries and formats data for the same point in the same way. Load fetches only the
 * point's description and regroups it into Description. The sections shown in this document fetch
 * their own data only when their Load command or LoadContent runs, so constructing this object
 * starts no requests for them.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using static Xamarin.Forms.NavigationPage;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class MetterPointViewModel : BaseViewModel
    {
        private readonly AbonentClientApi client;
        private readonly Api api;
        private readonly ScaleSetting scaleSetting;
        /// <summary>
        /// This is passed on to Profile and read nowhere else in this class.
        /// </summary>
        private readonly ParamertDescription[]   paramertDescription;
        private readonly MetterPoint metterPoint;
        private bool wasLoaded;

        private EventsViewModel events;
        public EventsViewModel Events { get => events; set => SetProperty(ref events, value); }

        private ViolationsViewModel violations;
        public ViolationsViewModel Violations { get => violations; set => SetProperty(ref violations, value); }

        private ElProfileViewModel profile;
        public ElProfileViewModel Profile { get => profile; set => SetProperty(ref profile, value); }

        private MetterValuesByMeterPointsViewModels metterValuesByMeterPoints;
        public MetterValuesByMeterPointsViewModels MetterValuesByMeterPoints { get => metterValuesByMeterPoints; set => SetProperty(ref metterValuesByMeterPoints, value); }

        private ElParametrsViewModel elParametrs;
        public ElParametrsViewModel ElParametrs { get => elParametrs; set => SetProperty(ref elParametrs, value); }

        private DescriptionGroup[] description;
        public DescriptionGroup[] Description { get => description; set => SetProperty(ref description, value); }

        private SendMetterValuesViewModel sendMetterValues;
        public SendMetterValuesViewModel SendMetterValues { get => sendMetterValues; set => SetProperty(ref sendMetterValues, value); }

        private ElectricityBalanceViewModel electricityBalance;
        public ElectricityBalanceViewModel ElectricityBalance { get => electricityBalance; set => SetProperty(ref electricityBalance, value); }

        private MaximumPowerViewModel maximumPower;
        public MaximumPowerViewModel MaximumPower { get => maximumPower; set => SetProperty(ref maximumPower, value); }

        private ReportsViewModel reports;
        public ReportsViewModel Reports { get => reports; set => SetProperty(ref reports, value); }

        /// <summary>
        /// Id and Caption read straight from the wrapped point on each access rather than copying
        /// its values.
        /// </summary>
        public int Id => metterPoint.id;

        public string Caption => metterPoint.caption;

        /// <summary>
        /// flowDirection goes only to ElectricityBalance, and paramertDescription only to Profile.
        /// The client, scaleSetting and metterPoint are shared by all the children.
        /// </summary>
        public MetterPointViewModel(AbonentClientApi client, Api api, ScaleSetting scaleSetting, ParamertDescription[] paramertDescription, IEnumerable<ParamertDescription> flowDirection, MetterPoint metterPoint)
        {
            this.client = client;
            this.api = api;
            this.scaleSetting = scaleSetting;
            this.paramertDescription = paramertDescription;
            this.metterPoint = metterPoint;

            Events = new EventsViewModel(metterPoint, client);
            Violations = new ViolationsViewModel(metterPoint, client);
            Profile = new ElProfileViewModel(client, metterPoint, scaleSetting, paramertDescription);
            MetterValuesByMeterPoints = new MetterValuesByMeterPointsViewModels(metterPoint, scaleSetting, client);
            ElParametrs = new ElParametrsViewModel(client, scaleSetting, metterPoint);
            SendMetterValues = new SendMetterValuesViewModel(client, scaleSetting, metterPoint);
            ElectricityBalance = new ElectricityBalanceViewModel(client, scaleSetting, metterPoint, flowDirection);
            maximumPower = new MaximumPowerViewModel(client, metterPoint, scaleSetting);
            Reports = new ReportsViewModel(client, metterPoint);
        }

         public async Task Load()
         {
            // LoadingAction gets a new CancellationTokenSource, a fetch of the description for
            // this point's id, and a handler that converts the fetched items.
            await LoadingAction(
                new CancellationTokenSource(),
                async (ct) => await client.GetMeterpointDescription(ct, metterPoint.id),
                async (descriptionGroups) =>
                {
                    // Items are grouped by their group key. GroupBy keeps the groups in the order
                    // each key first appears and keeps items within a group in source order. For
                    // example, items with groups A, B, A give two DescriptionGroups: A with two
                    // GroupViewModels and B with one. A null result leaves Description null rather
                    // than empty.
                    Description = descriptionGroups?
                        .GroupBy(d => d.group)
                        .Select(g => new DescriptionGroup(g.Key, g?.Select(i => new GroupViewModel(i)).ToArray()))
                        .ToArray();
                });
         }
    }
}
