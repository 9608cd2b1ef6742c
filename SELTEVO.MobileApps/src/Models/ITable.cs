using System.Collections.Generic;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// A table shown by BindingGridView: its rows, the cells of all rows in one list, and the
    /// groups of the grid view.
    /// </summary>
    public interface ITable
    {
        List<IRow> Rows { get; }
        IEnumerable<object> ExpandedList { get; }
        int ColumnsCount { get; }
        int RowsCount { get; }
        List<ItemsGroup> Groups { get; }
    }
}
