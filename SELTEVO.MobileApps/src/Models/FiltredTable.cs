/*
 * Builds a table from a sequence of items and column definitions. The first row holds the column
 * titles, and each later row holds one item, with each cell's text taken from a column's selector.
 * Rows are produced lazily and rebuilt on every read of Rows or ExpandedList, so each read
 * enumerates the source again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Models
{
    public class FiltredTable<TSourse> : ITable
    {
        private readonly IEnumerable<TSourse> sourse;
        private readonly FiltredColumn<TSourse>[] filtredColumns;

        public List<IRow> Rows => GetRows().ToList();

        public IEnumerable<object> ExpandedList => GetRows().SelectMany(r => r.Columns);

        public int ColumnsCount => filtredColumns.Count();

        /// <summary>
        /// Counts one header row plus one row per item, so 3 items give 4. Counting enumerates the
        /// source.
        /// </summary>
        public int RowsCount => sourse.Count() + 1;

        /// <summary>
        /// Returns a new, empty list on every read.
        /// </summary>
        public List<ItemsGroup> Groups => new List<ItemsGroup>();

        public IEnumerable<IRow> GetRows()
        {
            yield return new CommonTableRow(filtredColumns.Select(c => new TextCell(c.Title)));
            foreach (var item in sourse)
            {
                // The index passed to the selector is the column's position. A null selector
                // result gives a cell with null text.
                yield return new CommonTableRow(filtredColumns.Select((c, i) => new TextCell(c.Selector(item, i)?.ToString())));
            }
        }
        public FiltredTable(IEnumerable<TSourse> sourse,
                            params FiltredColumn<TSourse>[] filtredColumns)
        {
            this.sourse = sourse;
            this.filtredColumns = filtredColumns;
        }

    }
}
