namespace SELTEVO.MobileApps.Models.ApiOptions
{
    public class ApiOptionsProd : IApiOptions
    {
        public ApiOptionsProd()
        {
        }
        /// <summary>
        /// Only this environment uses HTTPS.
        /// </summary>
        public string BaseUrl => "https://mobile.service.example/";

        public string PushNotificationsHub => "pushNotifications";
    }
}
