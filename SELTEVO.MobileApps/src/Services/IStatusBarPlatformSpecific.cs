/*
 * Declares one operation that sets the status bar colour from a System.Drawing.Color.
 */
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Services
{
    public interface IStatusBarPlatformSpecific
    {
        void SetStatusBarColor(System.Drawing.Color color);
    }
}
