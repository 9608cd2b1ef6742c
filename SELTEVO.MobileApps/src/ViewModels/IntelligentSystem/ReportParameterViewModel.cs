/*
 * Adapts a report parameter for editing. Type maps the raw dataType to an editor kind, the As*
 * properties read and write the first entry of the parameter's values in place, and meter-point
 * parameters are edited through a list of selectable points. GetReportParametr returns the same
 * underlying object. For the meter-point kind it first turns the selected points into values;
 * setter edits are already in the object, since the setters write to it directly.
 */
using ApiClasses.Piramida;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ReportParameterViewModel : BaseViewModel
    {
        private readonly ReportParameter reportParametr;
        private readonly List<ReportParameterMetterPointView> metterPoints;

        /// <summary>
        /// A null dataType, an unmapped number, or 9 with any other pointerToType all give None.
        /// </summary>
        public ReportParameterTypes Type
        {
            get
            {
                if (reportParametr.dataType == null)
                    return ReportParameterTypes.None;

                switch (reportParametr.dataType)
                {
                    case 5:
                        return ReportParameterTypes.Date;

                    case 1:
                        return ReportParameterTypes.Integer;

                    case 2:
                        return ReportParameterTypes.Float;

                    case 4:
                        return ReportParameterTypes.String;

                    case 3:
                        return ReportParameterTypes.Boolean;

                    case 9:
                        // Code 9 alone is not enough; the parameter must also point to the
                        // meter-point type.
                        if (reportParametr.pointerToType == PointerToTypes.MeterPoints)
                            return ReportParameterTypes.MetterPoints;
                        break;
                }

                return ReportParameterTypes.None;
            }
        }


        public ReportParameterViewModel(ReportParameter reportParametr, IEnumerable<MetterPoint> metterPoints)
        {
            this.reportParametr = reportParametr;
            // A null sequence gives an empty list, so MetterPointsValue is never null.
            this.metterPoints = metterPoints?.Select(m => new ReportParameterMetterPointView(m)).ToList() ?? new List<ReportParameterMetterPointView>();
        }

        public bool IsArray => reportParametr.isArray ?? false;

        public string Name => reportParametr.parameterName;

        public DateTime? AsDateTime 
        { 
            // Each As* accessor uses the first element of values, so values must be non-null and
            // non-empty. On an empty array FirstOrDefault returns null, and the member access then
            // throws NullReferenceException.
            get => reportParametr.values.FirstOrDefault().asDateTime;
            set
            {
                reportParametr.values.FirstOrDefault().asDateTime = value;
                // The notification names the property with a string literal, so renaming the
                // property also requires changing this literal.
                OnPropertyChanged("AsDateTime");
            }
        }

        public bool? AsBoolean
        {
            get => reportParametr.values.FirstOrDefault().asBoolean;
            set
            {
                reportParametr.values.FirstOrDefault().asBoolean = value;
                OnPropertyChanged("AsBoolean");
            }
        }

        public float? AsFloat
        {
            get => reportParametr.values.FirstOrDefault().asFloat;
            set
            {
                reportParametr.values.FirstOrDefault().asFloat = value;
                OnPropertyChanged("AsFloat");
            }
        }

        public int? AsInt
        {
            get => reportParametr.values.FirstOrDefault().asInt;
            set
            {
                reportParametr.values.FirstOrDefault().asInt = value;
                OnPropertyChanged("AsInt");
            }
        }

        public string AsString
        {
            get => reportParametr.values.FirstOrDefault().asString;
            set
            {
                reportParametr.values.FirstOrDefault().asString = value;
                OnPropertyChanged("AsString");
            }
        }

        public List<ReportParameterMetterPointView> MetterPointsValue => metterPoints;


        public ReportParameter GetReportParametr() 
        {
            // The selected points replace values entirely, one VariantValue per point carrying an
            // InstanceLink with that point's id. With nothing selected, values becomes an empty
            // array. Parameters of other types are returned as already edited.
            if (Type == ReportParameterTypes.MetterPoints)
                reportParametr.values = MetterPointsValue
                    .Where(m => m.Selected)
                    .Select(m => new VariantValue()
                    {
                        asInstanceLink = new InstanceLink() { id = m.Id }
                    })
                    .ToArray();

            return reportParametr;
        }
    }
}
