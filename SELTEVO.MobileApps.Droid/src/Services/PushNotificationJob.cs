/*
 * A job service that, on each scheduled run, builds app services with an Android notification
 * manager and fetches push messages when the user allows it. The work runs on a background task,
 * and the scheduler is told of completion when it ends.
 */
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
            // The work is not awaited, so OnStartJob returns at once; returning true tells the
            // scheduler that the job keeps running until JobFinished is called.
            _ = Task.Run(async () =>
            {
                var failed = true;
                try
                {
                    // Each run builds its own service provider, binding notifications to this job
                    // service as the context.
                    var service = new AppServicesBuilder(new XamarinFormsUserSettingsFuctory());
                    service.UseNotifications(new AndroidNotificationManager(this));
                    var sp = service.BuildServiceProvider();
                    var uSettings = sp.GetService<UserSettings>();
                    var hub = sp.GetService<PushNotificationsHub>();

                    // When the setting is off, nothing is fetched and the run still counts as a
                    // success.
                    if (uSettings.TakePushMessages.Get())
                    {
                        await hub.GetMessages();
                    }
                    failed = false;
                }
                finally
                {
                    // JobFinished runs even when the work throws, so the job never stays open.
                    // Only a run that threw asks for a retry under the backoff policy.
                    JobFinished(jobParams, failed);
                }

            });

            return true;
        }

        public override bool OnStopJob(JobParameters jobParams)
        {
            // Returning false means a run stopped by the system is not rescheduled, while the
            // periodic schedule itself stays in place.
            return false;
        }
    } 
}
