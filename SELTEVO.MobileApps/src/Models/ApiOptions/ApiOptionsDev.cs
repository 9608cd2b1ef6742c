/*
 * Supplies a fixed plain-HTTP server address and the push notification hub name.
 */
namespace SELTEVO.MobileApps.Models.ApiOptions
{
    public class ApiOptionsDev : IApiOptions
    {
        public string BaseUrl => "http://10.244.13.41:5000/";

        public string PushNotificationsHub => "pushNotifications";
    }
}
