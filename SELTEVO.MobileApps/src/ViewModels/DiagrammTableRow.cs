/*
 * Implements IRow with a list of column objects, built from a sequence or as a one-column row from
 * a single value.
 */
using SELTEVO.MobileApps.Models;
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels
{    
    public class DiagrammTableRow : IRow
    {
        public List<object> Columns { get; }

        public DiagrammTableRow(IEnumerable<object> columns)
        {
            Columns = columns.ToList();
        }
        public DiagrammTableRow(object column)
        {
            Columns = new List<object> { column };
        }
    }
}
