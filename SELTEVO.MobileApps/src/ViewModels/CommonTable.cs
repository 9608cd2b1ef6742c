/*
 * Holds a table as rows of column objects and flattens it row by row for display. ColumnsCount
 * looks only at the first row, and Groups is always an empty list.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels
{
    public class CommonTable : ITable
    {
        public List<IRow> Rows { get; }

        public CommonTable()
        {
            Rows = new List<IRow>();
        }

        public CommonTable(IEnumerable<IRow> rows)
        {
            // ToList builds a new list, so later changes to the passed sequence do not reach Rows.
            Rows = rows.ToList();
        }

        public IEnumerable<object> ExpandedList => Expand();

        /// <summary>
        /// A lazy iterator: rows with null Columns are skipped, so rows with 3, null and 2 columns
        /// yield 5 items.
        /// </summary>
        private IEnumerable<object> Expand()
        {
            if (Rows != null)
            {
                foreach (var row in Rows)
                {
                    if (row.Columns != null)
                    {
                        foreach (var col in row.Columns)
                        {
                            yield return col;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives 0 for an empty table or when the first row has null Columns.
        /// </summary>
        public int ColumnsCount => Rows?.FirstOrDefault()?.Columns?.Count ?? 0;

        public int RowsCount => Rows?.Count ?? 0;

        /// <summary>
        /// A new empty list is built on every read.
        /// </summary>
        public List<ItemsGroup> Groups => new List<ItemsGroup>();
    }
}
