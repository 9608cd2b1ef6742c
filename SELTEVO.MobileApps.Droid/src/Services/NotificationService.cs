/*
 * Schedules and cancels a recurring background job that runs PushNotificationJob under a fixed job
 * id. Start first cancels any job with that id and then schedules a persisted periodic one, so
 * repeated calls leave a single schedule. Stop cancels the job and removes the external user id
 * kept by SharedPush.
 */
using Android.App.Job;
using Android.Content;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Droid.Services
{
    public class NotificationService : INotificationService
    {
        public const string Tag = "rek.seltevo.notificationservice";
        public const int PushNotificationJobId = 1;

        readonly Context context;
        readonly JobScheduler jobScheduler;

        public NotificationService(Context context)
        {
            this.context = context;
            jobScheduler = (JobScheduler)context.GetSystemService(Context.JobSchedulerService);
        }

        public void Start()
        {
            //Cancel existing jobs
            jobScheduler.Cancel(PushNotificationJobId);

            // A period of 1,800,000 ms is 30 minutes and a flex of 360,000 ms is 6 minutes, so
            // each run may fall in the last 6 minutes of every period; persisting keeps the
            // schedule across device reboots.
            var jobInfo = context.CreateJobBuilderUsingJobId<PushNotificationJob>(PushNotificationJobId)
            .SetPersisted(true)
                .SetPeriodic(1800000, 360000)
                .Build();

            jobScheduler.Schedule(jobInfo);
        }

        public void Stop()
        {
            jobScheduler.Cancel(PushNotificationJobId);
            SharedPush.RemoveExternalUserId();
        }
    }

    public static class JobSchedulerHelpers
    {
        public static JobInfo.Builder CreateJobBuilderUsingJobId<T>(this Context context, int jobId) where T : JobService
        {
            // FromType maps the managed type T to its Java class, so the component points at the
            // registered job service.
            var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(T)));
            return new JobInfo.Builder(jobId, componentName);
        }
    }
}
