namespace SELTEVO.MobileApps.Models.ApiOptions
{
    /// <summary>
    /// Address of the server and the name of its push hub.
    /// </summary>
    public interface IApiOptions
    {
        string BaseUrl { get; }
        string PushNotificationsHub { get; }
    }
}
