/*
 * Wraps a meter point for report parameter editing. It exposes the point's caption, id and parent
 * id alongside a bindable Selected flag, which ReportParameterViewModel reads to collect the
 * chosen points.
 */
using ApiClasses.Piramida;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ReportParameterMetterPointView: BaseViewModel
    {
        private MetterPoint metterPoint;
        public ReportParameterMetterPointView(MetterPoint metterPoint)
        {
            this.metterPoint = metterPoint;
        }

        public string Caption => metterPoint.caption;
        public int? PerrentId => metterPoint.parentId;
        public int Id => metterPoint.id;

        private bool selected;
        public bool Selected { get => selected; set => SetProperty(ref selected, value); }
    }
}
