/*
 * One table row, held as an ordered list of cell values with one object per column.
 */
using System.Collections.Generic;

namespace SELTEVO.MobileApps.Models
{
    public interface IRow
    {
        List<object> Columns { get; }
    }
}
