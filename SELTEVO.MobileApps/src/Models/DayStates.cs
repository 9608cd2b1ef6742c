namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// State of one day in the month view of the date selector.
    /// </summary>
    public enum DayStates
    {
        Normal,
        Selected,
        NotYet,
        Hide
    }
}
