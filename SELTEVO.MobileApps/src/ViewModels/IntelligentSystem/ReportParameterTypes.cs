/*
 * Report parameter kinds with fixed numeric codes: None is -1, and codes 6 to 8 are absent.
 */
using System;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public enum ReportParameterTypes
    {
        None = -1,
        Integer = 1,
        Float = 2,
        Boolean = 3,
        String = 4,
        Date = 5,
        MetterPoints = 9
    }
}
