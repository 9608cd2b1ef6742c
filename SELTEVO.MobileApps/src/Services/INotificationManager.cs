namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// Notifications of the device, posted by the platform project.
    /// </summary>
    public interface INotificationManager
    {
        bool HasPermission { get; }
        /// <summary>
        /// count is the number of unseen messages; action and occId say what opening it shows.
        /// </summary>
        void SendNotification(int count, string title, string message, string action, int occId);
        void CancelAll();
    }
}
