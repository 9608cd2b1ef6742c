/*
 * Light and dark values that App sets from the OS theme.
 */
namespace SELTEVO.MobileApps.Components
{
    public enum Theme
    {
        Light,
        Dark
    }
}
