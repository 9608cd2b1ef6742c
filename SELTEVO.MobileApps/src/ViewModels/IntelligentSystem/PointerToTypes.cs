/*
 * Names the pointerToType code that marks a report parameter as a reference to meter points.
 */
namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class PointerToTypes
	{
        public const int MeterPoints = -1452;
	}
}
