namespace SELTEVO.MobileApps.Models.ApiOptions
{
    public class ApiOptionsProd : IApiOptions
    {
        public ApiOptionsProd()
        {
        }
        /// <summary>
        /// Only this environment uses HTTPS. The setting SELTEVO_API_URL points the app at another
        /// server.
        /// </summary>
        public string BaseUrl => System.Environment.GetEnvironmentVariable("SELTEVO_API_URL") ?? "https://mobile.service.example/";

        public string PushNotificationsHub => "pushNotifications";
    }
}
