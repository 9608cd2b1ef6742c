/*
 * Supplies a fixed plain-HTTP server address and the push notification hub name.
 */
namespace SELTEVO.MobileApps.Models.ApiOptions
{
    public class ApiOptionsTest : IApiOptions
    {
        public string BaseUrl => "http://10.244.64.56:5000/";

        public string PushNotificationsHub => "pushNotifications";
    }
}
