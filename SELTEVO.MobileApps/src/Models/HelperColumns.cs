/*
 * Holds a fixed array of values copied from the given sequence when the object is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.Models
{
    public class HelperColumns
    {
        public HelperColumns(IEnumerable<object> values)
        {
            this.Values = values.ToArray();
        }

        public object[] Values { get; }
    }
}
