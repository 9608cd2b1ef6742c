namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// The platform's background pulling of push messages while the user is logged in.
    /// </summary>
    public interface INotificationService
    {
        void Start();
        void Stop();
    }
}
