/*
 * Loads the parameter list of one report and downloads the filled-in report as a PDF or XLSX file.
 * LoadContent asks the API for the report's parameters and wraps each one in a
 * ReportParameterViewModel, offering the single metering point as its choice. Each save command
 * then collects every parameter's value, requests the report bytes and writes them through
 * FileMeneger. LoadContent has to finish before a save command runs, because Parametrs stays null
 * until then.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using ApiClasses.Piramida;

using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ReportViewModel : BaseViewModel, IPageBindingContent
    {
        readonly AbonentClientApi client;

        ReportDescrition reportDescrition;
        readonly MetterPoint metterPoint;

        public string Caption
        {
            get
            {
                return reportDescrition.caption;
            }
        }

        List<ReportParameterViewModel> parametrs;

        public List<ReportParameterViewModel> Parametrs
        {
            get
            {
                return parametrs;
            }
            set
            {
                SetProperty(ref parametrs, value);
            }
        }

        public ReportViewModel(AbonentClientApi client, ReportDescrition reportDescrition, MetterPoint metterPoint)
        {
            this.client = client;
            this.reportDescrition = reportDescrition;
            this.metterPoint = metterPoint;
        }

        public async Task LoadContent()
        {
            // Uses a fresh token source for each load, so one load's cancellation never affects
            // another.
            await LoadingAction(new CancellationTokenSource(), async (token) => 
                await client.GetReportParameters(token, reportDescrition.id), async (reportParametrs) =>
                {
                    // Every parameter gets the same one-element array, so the only metering point
                    // it can offer is the one this view model was built for.
                    var metterPoints = new[] { metterPoint };

                    Parametrs = reportParametrs.Select(p => new ReportParameterViewModel(p, metterPoints)).ToList();

                });
        }

        ICommand savePDF;
        ICommand saveXLSX;

        /// <summary>
        /// The first argument is the format code sent to GetReport: 1 is passed together with
        /// ".pdf".
        /// </summary>
        public ICommand SavePDF => savePDF ?? (savePDF = new Command(async () => await LoadReport(1, ".pdf")));

        /// <summary>
        /// Format code 0 is passed together with ".xlsx".
        /// </summary>
        public ICommand SaveXLSX => saveXLSX ?? (saveXLSX = new Command(async () => await LoadReport(0, ".xlsx")));

        /// <summary>
        /// Parametrs must already be set by LoadContent; Select on a null list throws
        /// ArgumentNullException.
        /// </summary>
        async Task LoadReport(int extention, string extentionStr)
        {

            var parametrs = Parametrs.Select(p => 
                p.GetReportParametr()).ToArray();

            // The returned bytes are saved in the "Отчеты" folder, named after the report caption
            // plus the extension string.
            await GlobalLoadingAction(new CancellationTokenSource(), 
                async (token) => await client.GetReport(token, reportDescrition.id, extention, parametrs),
                async (bytes) => await FileMeneger.Save("Отчеты", reportDescrition.caption, extentionStr, bytes));
        }
    }
}
