/*
 * Loads the vector diagram for one meter point and exposes its images, its reading time and a
 * table built from it. LoadContent fetches the data through LoadingAction, stores it and calls
 * RefreshDiagramm. Changing WithTAV calls RefreshDiagramm again, so the table is rebuilt from the
 * stored data without another request.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class ElParametrsViewModel : BaseViewModel, IPageBindingContent
	{
		readonly AbonentClientApi client;
		readonly ScaleSetting scaleSetting;
		readonly MetterPoint metterPoint;

		string metteringDate;
		bool withTAV;
		ITable diagramm;
		ImageCell commonDiagram;
		ImageCell phaseDiagram;
		VectorDiagram diagrammSourse;

		public string MetteringDate { get => metteringDate; set => SetProperty(ref metteringDate, value); }
		public bool WithTAV
		{
			get => withTAV;
			set
			{
				SetProperty(ref withTAV, value);
				RefreshDiagramm();
			}
		}
		public ITable DiagramTable { get => diagramm; set => SetProperty(ref diagramm, value); }
		/// <summary>
		/// When no image has been set, each read returns a new empty ImageCell, never null.
		/// </summary>
		public ImageCell CommonDiagram { get => commonDiagram?? new ImageCell(); set => SetProperty(ref commonDiagram, value); }
		public ImageCell PhaseDiagram { get => phaseDiagram?? new ImageCell(); set => SetProperty(ref phaseDiagram, value); }
		public ElParametrsViewModel(AbonentClientApi client, ScaleSetting scaleSetting, MetterPoint metterPoint)
		{
			this.client = client;
			this.scaleSetting = scaleSetting;
			this.metterPoint = metterPoint;
		}
		/// <summary>
		/// Images are replaced only when their source string is not blank; otherwise the previous
		/// image stays.
		/// </summary>
		void RefreshDiagramm()
		{
			if (diagrammSourse != null && !string.IsNullOrWhiteSpace(diagrammSourse.commonDiagram))
				CommonDiagram = new ImageCell(diagrammSourse.commonDiagram);
			if (diagrammSourse != null && !string.IsNullOrWhiteSpace(diagrammSourse.phaseDiagram))
			{
				PhaseDiagram = new ImageCell(diagrammSourse.phaseDiagram);
				PhaseDiagram = new ImageCell(diagrammSourse.phaseDiagram);
			}
			// Before the first load there is no source, so nothing past this point runs. In
			// particular, toggling WithTAV early has no effect.
			if (diagrammSourse == null)
				return;
			// The timestamp is parsed with DateTime.TryParse under the current culture. If parsing
			// fails, the date shows a "no data" text instead.
			if (DateTime.TryParse(diagrammSourse.valuesDt, out var dt))
				MetteringDate = dt.ToString("dd.MM.yyyy HH.mm");
			else
				MetteringDate = "нет данных";
			// The table depends on WithTAV, which is why WithTAV's setter leads here.
			DiagramTable = new DiagrammViewModel(diagrammSourse, scaleSetting, WithTAV);
			OnPropertyChanged(nameof(DiagramTable));
		}
		public async Task LoadContent()
=> await LoadingAction(new System.Threading.CancellationTokenSource(),
			async (token) => await client.GetVectordiagram(token, metterPoint.id),
			async (diagrammSourse) =>
			{
				this.diagrammSourse = diagrammSourse;
				RefreshDiagramm();
			});
	}
}
