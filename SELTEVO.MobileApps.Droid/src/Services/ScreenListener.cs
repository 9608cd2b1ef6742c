/*
 * A broadcast receiver that registers itself for screen on, screen off and user-present broadcasts
 * and turns each one into a matching .NET event. Registration happens in the constructor, so
 * events can fire as soon as the object exists.
 */
using Android.App;
using Android.Content;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Droid.Services
{
    public class ScreenListener : BroadcastReceiver, IScreenListener
    {
        public event System.Action OnScreenOn;
        public event System.Action OnScreenOff;
        public event System.Action OnUserPresent;

        public ScreenListener(Context context)
        {
            RegisterListener(context);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Each event is raised only when it has subscribers, and any other action is ignored.
            switch (intent.Action)
            {
                case Intent.ActionScreenOn:
                    OnScreenOn?.Invoke();

                    break;
                case Intent.ActionScreenOff:
                    OnScreenOff?.Invoke();

                    break;
                case Intent.ActionUserPresent:
                    OnUserPresent?.Invoke();
                    break;

            }
        }

        void RegisterListener(Context context)
        {
            var filter = new IntentFilter();
            filter.AddAction(Intent.ActionScreenOn);
            filter.AddAction(Intent.ActionScreenOff);
            filter.AddAction(Intent.ActionUserPresent);
            // Screen on and off broadcasts can only be received by a receiver registered at
            // runtime like this one, not by one declared in the manifest.
            context.RegisterReceiver(this, filter);
        }
    }
}
