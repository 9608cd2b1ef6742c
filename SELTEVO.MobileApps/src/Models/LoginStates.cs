namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// Which sign-in screen Navigator.LoginPage opens.
    /// </summary>
    public enum LoginStates
    {
        DefaultLoginPage,
        PinCodeInstalled,
        Relogin,
        BeginRecoverry
    }
}
