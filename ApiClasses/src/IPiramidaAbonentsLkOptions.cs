/*
 * Declares one read-only setting, a local base address, for implementers.
 */
namespace SELTEVO.ApiClasses
{
    public interface IPiramidaAbonentsLkOptions
    {
        string LocalBaseUrl { get; }
    }
}
