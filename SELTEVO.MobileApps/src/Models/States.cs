namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// Load state of a view model; StateContaner shows one content per state.
    /// </summary>
    public enum States
    {
        Normal,
        Loading,
        LoadError,
        Cancel,
        NoInternet
    }
}
