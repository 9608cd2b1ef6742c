/*
 * Reshapes a MeterPointEnergy result into a grid: a leading label title followed by one title per
 * parameter, and one row per combination of tariff zone and period. Each row's Values starts with
 * a label and then holds, for each parameter in parameters order, the matching energy record.
 * MetterValuesByMeterPointsViewModels relies on titles and row values sharing this order.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class MetterValuesHelper
    {
        readonly MeterPointEnergy sourse;

        public MetterValuesHelper(MeterPointEnergy sourse)
        {
            this.sourse = sourse;
        }

        /// <summary>
        /// Builds names of the form column_N, so index 3 gives column_3.
        /// </summary>
        public string ColumnName(int index)
		{
            return $"column_{index}";
        }

        public IEnumerable<string> ColumnsTitles(ScaleSetting scaleSetting)
        {
            // This title heads the label column that Rows places at index 0.
            yield return "Тарифная зона, период";
            foreach (var item in sourse.parameters)
                yield return $"{item.caption}, {scaleSetting.measurePrefixItem}{item.measureUnit}";
		}

        public IEnumerable<HelperColumns> Rows(ScaleSetting scaleSetting)
		{
            // Every distinct tariff zone id is crossed with every distinct period id found in
            // energyModels. So 2 zones and 3 periods give 6 rows, even when some pairs have no
            // records.
            var tarifs = sourse.energyModels.Select(t => t.tariffZoneId).Distinct().ToList();
            var periodIds = sourse.energyModels.Select(t => t.periodId).Distinct().ToList();

            foreach (var tariffZoneId in tarifs)
            {
                foreach (var periodId in periodIds)
                {
                    // For each parameter, this takes the first record matching the period, zone
                    // and parameter id, or the default when there is none. With 4 parameters the
                    // list holds 4 entries before the label is inserted and 5 after.
                    var values = sourse.parameters
                        .Select(p => sourse.energyModels
                        .FirstOrDefault(e => e.periodId == periodId && e.tariffZoneId == tariffZoneId && e.parameterId == p.id))
                        .ToList()
                        .Cast<object>()
                        .ToList();

                    // First throws InvalidOperationException if tariffZones or periods has no
                    // entry for an id that appears in energyModels.
                    var tarif = sourse.tariffZones.First(t => t.id == tariffZoneId);
                    var period = sourse.periods.First(t => t.id == periodId);
                    values.Insert(0, $"{tarif.caption}, {period.caption}");


                    yield return new HelperColumns(values);
                }
            }
		}
	}
}
