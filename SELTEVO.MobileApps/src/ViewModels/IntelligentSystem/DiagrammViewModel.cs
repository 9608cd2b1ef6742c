/*
 * Turns a vector diagram into a table with one title row and one row per indicator. The title row
 * has a blank corner cell and one header per distinct phase. Each indicator row has a caption cell
 * and a value cell per phase. After the rows are built, they are also reshaped into Groups of
 * name/value items, so the same data can be shown as a list as well as a grid.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class DiagrammViewModel : ITable
    {
        public List<IRow> Rows { get; }
        public List<ItemsGroup> Groups { get; set; }

        /// <summary>
        /// Flattens the table row by row into a single sequence of cells.
        /// </summary>
        public IEnumerable<object> ExpandedList => Expand();
        /// <summary>
        /// The column count is taken from the first row, the title row, and is zero when there are
        /// no rows.
        /// </summary>
        public int ColumnsCount => Rows?.FirstOrDefault()?.Columns.Count ?? 0;
        public int RowsCount => Rows?.Count ?? 0;






        private readonly ScaleSetting scaleSetting;

        private IEnumerable<object> Expand()
        {
            foreach (var row in Rows)
                foreach (var col in row.Columns)
                    yield return col;
        }


        /// <summary>
        /// Three specific codes get a phase letter. When more than one phase is shown, the letter
        /// pair is added too. Any other code, or null, gets the sum-of-phases label.
        /// </summary>
        private string GetPhazeName(bool isMultiPhaze, int? phazeCode)
        {
            if(phazeCode.HasValue)
            {
                switch (phazeCode.Value)
                {
                    case -1194:
                        return $"Фаза А" + (isMultiPhaze ? " (АВ)" : "");
                    case -1196:
                        return "Фаза B" + (isMultiPhaze ? " (BC)" : "");
                    case -1198:
                        return "Фаза C" + (isMultiPhaze ? " (CA)" : "");
                }
            }
            return "Сумма фаз";
        }
        public DiagrammViewModel(VectorDiagram vectorDiagram, ScaleSetting scaleSetting, bool withTAV)
        {
            // withTAV picks between the transformed and non-transformed value sets of the same
            // diagram.
            var data = withTAV ? vectorDiagram.valuesTransformed : vectorDiagram.valuesNoneTransformed;
            // Distinct phase codes, sorted, fix the column order for every row. For example, if
            // the data holds codes -1196 and -1194, the columns are ordered -1196 then -1194.
            var phazes = (from p in data.Select(d => d.phaseInt).Distinct()
                          orderby p
                          select p).ToArray();


            var titleRow = new List<object>();           
            titleRow.Add(new TextCell(""));

            foreach (var phaze in phazes)
                titleRow.Add(new TextCell(GetPhazeName(phazes.Length > 1, phaze)));

            // For each indicator, in orderPosition order, every phase column index is mapped to
            // the matching value for that indicator and phase. The value is null when the data has
            // no such pair.
            var indicators = (from indicator in vectorDiagram.indicators orderby indicator.orderPosition select indicator).ToDictionary(
                indicator => indicator,
                indicator => phazes.ToDictionary(phaze => Array.IndexOf(phazes, phaze),
                    phaze => data.FirstOrDefault(d => d.indicator == indicator.id && d.phaseInt == phaze)));

            this.scaleSetting = scaleSetting;
            this.Rows = new List<IRow>();
            Rows.Add(new DiagrammTableRow(titleRow));
            foreach (var indi in indicators)
            {
                var toscale = indi.Key.scaleable ?? false;

                // Scaleable indicators put the scale prefix before their unit. The unit suffix is
                // added after the caption with a leading comma only when it is not blank.
                var prefix = (indi.Key.scaleable ?? false) ? $"{scaleSetting.measurePrefixItem}{indi.Key.measureUnit}" : indi.Key.measureUnit ?? "";
                prefix = string.IsNullOrWhiteSpace(prefix) ? prefix : $", {prefix}";

                var row = new List<object>();
                row.Add(new TextCell($"{indi.Key.caption}{prefix}"));
                foreach (var dat in indi.Value)
                {
                    // Each value is turned into text and scaled only for scaleable indicators. A
                    // missing entry or value shows as "--".
                    row.Add(new TextCell(dat.Value?.valueFloat?.ToString()?.ToScale(scaleSetting, toscale) ?? "--"));
                }
                this.Rows.Add(new DiagrammTableRow(row));
            }

            // Title cells supply the item names. Each cell's index is found by counting the cells
            // before it, by reference, in its row, so index 0 is the caption cell, whose name is
            // the blank corner cell.
            var columns = Rows.First().Columns.OfType<TextCell>().ToArray();
            Groups = Rows.Skip(1).Select(row =>
            new ItemsGroup()
            {
                Items = (from cell in row.Columns.OfType<TextCell>()
                         select new ListItem()
                         {
                             Index = row.Columns.OfType<TextCell>().TakeWhile(i => i != cell).Count(),
                             Name = columns.ElementAtOrDefault(row.Columns.OfType<TextCell>().TakeWhile(i => i != cell).Count())?.Text,
                             Value = cell?.Text
                         }
                       ).ToArray()
            }).ToList();
        }


        /// <summary>
        /// Yields one row of cells: a name cell, then per-phase cells chosen by testing phaseNumber
        /// with InArray, then a three-phase cell. A non-blank unit adds the scale prefix to the
        /// name and turns on scaling.
        /// </summary>
        private IEnumerable<object> ValueSelector(string rowName, string units, int phaseNumber, VectorDiagramValues values,
            Func<VectorDiagramPhaseInstantValues, object> onePhase, Func<VectorDiagramValues, object> threePhase)
        {
            bool toScale = !string.IsNullOrWhiteSpace(units);
            var name = string.IsNullOrWhiteSpace(units) ? rowName : rowName + ", " + scaleSetting.measurePrefixItem + units;

            yield return new TextCell(name);

            if (onePhase != null)
            {
                if (phaseNumber.InArray(1, 4, 0))
                    yield return new TextCell(onePhase.Invoke(values.phaseInstantValues1).ToScale(scaleSetting, toScale));
                if (phaseNumber.InArray(2, 0))
                    yield return new TextCell(onePhase.Invoke(values.phaseInstantValues2).ToScale(scaleSetting, toScale));
                if (phaseNumber.InArray(3, 0))
                    yield return new TextCell(onePhase.Invoke(values.phaseInstantValues3).ToScale(scaleSetting, toScale));
            }
            else if (onePhase == null && phaseNumber == 0)
            {
                yield return new TextCell("");
                yield return new TextCell("");
                yield return new TextCell("");
            }

            if (threePhase == null && phaseNumber == 0)
            {
                yield return new TextCell("");
            }
            if ((threePhase != null && phaseNumber == 0) || (onePhase == null && phaseNumber != 0))
            {
                yield return new TextCell(threePhase.Invoke(values).ToScale(scaleSetting, toScale));
            }
        }
    }
}
