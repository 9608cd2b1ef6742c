/*
 * Collects the app's dependency-injection registrations: the constructor registers the shared
 * services and a fixed API version, the Use methods add instances supplied by each platform host,
 * and BuildServiceProvider turns the collection into the provider. Every Use call must come before
 * BuildServiceProvider, because the provider is built from the registrations present at that
 * moment and does not see later additions.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Models.ApiOptions;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace SELTEVO.MobileApps
{
    public class AppServicesBuilder
    {
        ServiceCollection serviceCollection;
        public AppServicesBuilder(IParametrFuctory parametrFuctory)
        {
            serviceCollection = new ServiceCollection();
			// Records this launch in the Xamarin.Essentials version history before CurrentVersion
			// is read.
			Xamarin.Essentials.VersionTracking.Track();
			var installedVersionParts = Xamarin.Essentials.VersionTracking.CurrentVersion.Split('.');
			var versionApp = new CurrentVersionApi()
			{
				Major =  0,
				Minor =  6
			};
			// The caller's factory is registered as the one shared instance, while the other
			// singletons are created by the container on first request with constructor arguments
			// resolved from these registrations; for example, Api receives IApiOptions,
			// CurrentVersionApi and UserSettings.
			serviceCollection.AddSingleton<IParametrFuctory>(parametrFuctory);
            serviceCollection.AddSingleton<UserSettings>();
            serviceCollection.AddSingleton<PinCodeStorage>();
			serviceCollection.AddSingleton<CurrentVersionApi>(versionApp);
			serviceCollection.AddSingleton<IApiOptions, ApiOptionsProd>();
            serviceCollection.AddSingleton<LocalDatabase>();
            serviceCollection.AddSingleton<Api>();
            serviceCollection.AddSingleton<AccountService>();
            // A new list for each opening of the notifications page, which starts from the newest.
            serviceCollection.AddTransient<PushNotificationsViewModel>();
            serviceCollection.AddSingleton<PushNotificationsHubFuctory>();
            serviceCollection.AddSingleton<PushNotificationsHub>();
            serviceCollection.AddSingleton<LoginService>();
        }

        public void UseFingerprintService(IFingerprintService fingerprintService)
        {
            // The service type is inferred from the parameter, so the instance is registered under
            // IFingerprintService rather than its concrete class, and the other Use methods work
            // the same way.
            serviceCollection.AddSingleton(fingerprintService);
        }
        public void UseNotifications(INotificationManager notificationManager)
        {
            serviceCollection.AddSingleton(notificationManager);
        }

        public void UseNatinveFunctions(NatinveFunctions natinveFunctions)
        {
            serviceCollection.AddSingleton(natinveFunctions);
        }

        public void UseStartingAction(StartingAction startingAction)
        {
            serviceCollection.AddSingleton(startingAction);
        }

        public IServiceProvider BuildServiceProvider()
        {
            return serviceCollection.BuildServiceProvider();
        }
    }
}
