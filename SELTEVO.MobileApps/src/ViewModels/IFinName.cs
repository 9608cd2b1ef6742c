/*
 * Exposes a read-only FinName string to code that holds an implementing view model.
 */
namespace SELTEVO.MobileApps.ViewModels
{
    public interface IFinName
    {
        string FinName { get; }
    }
}
