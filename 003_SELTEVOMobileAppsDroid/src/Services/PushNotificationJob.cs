using Android.App.Job;
using Android.App;
using System;
using System.Threading.Tasks;
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using SELTEVO.MobileApps.Models;
using Microsoft.Extensions.DependencyInjection;

namespace SELTEVO.MobileApps.Droid.Services
{
    [Service(Name = "rek.seltevo.PushNotificationJob", Permission = "android.permission.BIND_JOB_SERVICE")]
    public class PushNotificationJob : JobService
    {

        public override bool OnStartJob(JobParameters jobParams)
        {
            // The work runs off the main thread, so OnStartJob returns at once.
            _ = Task.Run(async () =>
            {
                try
                {
                    var service = new AppServicesBuilder(new XamarinFormsUserSettingsFuctory());
                    service.UseNotifications(new AndroidNotificationManager(this));
                    var sp = service.BuildServiceProvider();
                    var uSettings = sp.GetService<UserSettings>();
                    var hub = sp.GetService<PushNotificationsHub>();
                    var notification = sp.GetService<AndroidNotificationManager>();
                    notification.Show(1, "тест", "test");

                    if (uSettings.TakePushMessages.Get())
                    {
                        await hub.GetMessages();
                    }
                }
                finally
                {
                    // JobFinished runs even when the work throws, so the job never stays open.
                    // Passing true asks for a retry under the backoff policy.
                    JobFinished(jobParams, true);
                }

            });

            // Returning true tells the scheduler the work is still running until JobFinished is
            // called.
            return true;
        }

        public override bool OnStopJob(JobParameters jobParams)
        {
            // When the system stops the job early, it is not rescheduled. The periodic schedule
            // stays in place.
            return false;
        }
    } 
}
