/*
 * Table row holding its column values in a list copied once from the given sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.Models
{
    public class CommonTableRow : IRow
    {
        public List<object> Columns { get; }
        public CommonTableRow(IEnumerable<object> columns)
        {
            this.Columns = columns.ToList();
        }
    }
}
