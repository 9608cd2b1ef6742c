using System.Threading.Tasks;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// Called with the interval the user confirmed.
    /// </summary>
    public delegate Task IntervalSelectHendler(DateTimeInterval interval);
}
