using System.Threading;
using Microsoft.AspNetCore.SignalR.Client;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Models.ApiOptions;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.ViewModels
{
    /// <summary>
    /// Builds the connection to the push hub at BaseUrl + PushNotificationsHub. Each (re)connect asks
    /// the server for a hub token of the logged-in user.
    /// </summary>
    public class PushNotificationsHubFuctory
    {
        private readonly IApiOptions apiOptions;
        private readonly Api api;

        public PushNotificationsHubFuctory(IApiOptions apiOptions, Api api)
        {
            this.apiOptions = apiOptions;
            this.api = api;
        }

        public HubConnection Create() =>
            new HubConnectionBuilder()
                .WithUrl(apiOptions.BaseUrl + apiOptions.PushNotificationsHub,
                    options => options.AccessTokenProvider = () => api.GetPushNotificationsHubAcssesToken(CancellationToken.None))
                .WithAutomaticReconnect(new RetryPolicy())
                .Build();
    }
}
