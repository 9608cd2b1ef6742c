/*
 * Shows the energy balance of one meter point between From and To, which start at midnight today
 * and at the current time. LoadContent fetches balance responses for that range and builds a
 * BalanceGroup tree from each root response. It keeps only the nodes for this meter point and,
 * through BalanceHelper, turns them into the table rows and columns bound as Values. Responses
 * that carry a balanced flow direction item become BalancedFlowDirectionViewModel entries. Each
 * entry is handed ChengeFlowDirection, which saves a new direction through the client and then
 * runs LoadContent again.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ElectricityBalanceViewModel : BaseViewModel, IPageBindingContent
    {
        private DateTime from;
        public DateTime From
        {
            get => from;
            set => SetProperty(ref from, value);
        }

        private DateTime to;
        public DateTime To
        {
            get => to;
            set => SetProperty(ref to, value);
        }

        private readonly AbonentClientApi client;
        private readonly ScaleSetting scaleSetting;
        private readonly MetterPoint metterPoint;
        private readonly ParamertDescription[] flowDirection;
        private ITable values;
        public ITable Values
        {
            get => values;
            set => SetProperty(ref values, value);
        }

        private ICommand load;
        public ICommand Load => load;

        private ObservableCollection<BalancedFlowDirectionViewModel> flowDirections;
        public ObservableCollection<BalancedFlowDirectionViewModel> FlowDirections
        {
            get => flowDirections;
            set => SetProperty(ref flowDirections, value);
        }

        public ElectricityBalanceViewModel(AbonentClientApi client, ScaleSetting scaleSetting, MetterPoint metterPoint, IEnumerable<ParamertDescription> flowDirection)
        {
            this.client = client;
            this.scaleSetting = scaleSetting;
            this.metterPoint = metterPoint;
            // Materialised once, so every load reuses the same descriptions for both the helper
            // and the flow direction entries.
            this.flowDirection = flowDirection.ToArray();
            From = DateTime.Today;
            To = DateTime.Now;

            load = new Command(async () => await LoadContent());
        }

        public async Task LoadContent()
        {
            await LoadingAction(new System.Threading.CancellationTokenSource(),
                async (System.Threading.CancellationToken token) =>
                {
                    return await client.GetBalance(token, From, To);
                },
                async (balanceResponses) =>
                {
                    // Roots are responses without a parent. Each BalanceGroup starts at level 0
                    // with the whole response list, and Flatten walks the tree. Only groups whose
                    // current point id equals metterPoint.id pass, so the point is found at any
                    // depth.
                    var helper = new BalanceHelper(balanceResponses
                        .Where(b => !b.meterPointInfo.parentId.HasValue)
                        .Select(b => new BalanceGroup(0, b, balanceResponses))
                        .SelectMany(r => r.Flatten().Where(g => g.Current.meterPointInfo.id == metterPoint.id)), flowDirection);

                    var result = helper.Rows(scaleSetting).ToArray();

                    // Column i reads index i of each row's Values, so BalanceHelper must return
                    // titles and row values in the same order.
                    var columns = helper.ColumnsTitles(scaleSetting)
                        .Select((c, i) => new FiltredColumn<HelperColumns>(c, (o, rowIndex) => o.Values[i]))
                        .ToArray();

                    Values = new FiltredTable<HelperColumns>(result, columns);

                    var fds = balanceResponses
                        .Where(b => b.balanceInfo?.balancedFlowDirectionItemId != null)
                        .Select(b => new BalancedFlowDirectionViewModel(b, flowDirection, ChengeFlowDirection));

                    FlowDirections = new ObservableCollection<BalancedFlowDirectionViewModel>(fds);
                    // Parallel.ForEach calls OnView for the entries on several threads and returns
                    // only after every call has returned.
                    System.Threading.Tasks.Parallel.ForEach(FlowDirections, d => d.OnView());
                });
        }

        public async Task ChengeFlowDirection(int metterPointId, int directionId)
        {
            await LoadingAction(new System.Threading.CancellationTokenSource(),
                async (System.Threading.CancellationToken token) =>
                {
                    await client.SetFlowDirections(token, directionId, metterPointId);
                    // The save needs no result; null only satisfies the fetch delegate, and the
                    // handler ignores it.
                    return null as object;
                },
                async (obj) =>
                {
                    // Reloads with the current From and To. This rebuilds both the table and
                    // FlowDirections, so the old entries are replaced by new view models.
                    await LoadContent();
                });
        }
    }
}
