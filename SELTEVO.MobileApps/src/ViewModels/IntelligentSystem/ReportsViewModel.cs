/*
 * Lists the available reports for a meter point. LoadContent fetches the report descriptions with
 * GetReports and wraps each one in a ReportViewModel bound to the same client and point.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ReportsViewModel : BaseViewModel, IPageBindingContent
    {
        private AbonentClientApi client;
        private readonly MetterPoint metterPoint;

        private IEnumerable<ReportViewModel> reportDescritions;
        public IEnumerable<ReportViewModel> ReportDescritions  { get => reportDescritions; set => SetProperty(ref reportDescritions, value); }

        ICommand load;
        /// <summary>
        /// The command is created on first read and the same instance is reused afterward.
        /// </summary>
        public ICommand Load => load ?? (load = new Command(async () => await LoadContent()));

        public ReportsViewModel(AbonentClientApi client, MetterPoint metterPoint)
        {
            this.client = client;
            this.metterPoint = metterPoint;
        }

        public async Task LoadContent()
        {
            await LoadingAction(
                new CancellationTokenSource(),
                async (ct) => await client.GetReports(ct),
                async (descritions) =>
                {
                    // The Select is deferred, so each enumeration of ReportDescritions builds new
                    // ReportViewModel objects from the fetched descriptions.
                    ReportDescritions = descritions.Select(d => new ReportViewModel(client, d, metterPoint));
                });
        }
    }
}
