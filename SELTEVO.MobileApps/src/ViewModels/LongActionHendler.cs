/*
 * Delegate for an asynchronous operation that yields a T and accepts a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.ViewModels
{
    public delegate Task<T> LongActionHendler<T>(CancellationToken cancellationToken);
}
