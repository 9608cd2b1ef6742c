// Stands in for the push service SDK (OneSignalSDK.Xamarin): only the members the app's SharedPush
// calls. It keeps the external user id the app sets and removes, and talks to no push service.
using System.Threading.Tasks;

namespace OneSignalSDK.Xamarin
{
    public class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        readonly object locker = new object();
        string externalUserId;

        public bool Initialized { get; private set; }

        /// <summary>
        /// The id the app last set; null before it is set and after it is removed.
        /// </summary>
        public string ExternalUserId
        {
            get { lock (locker) return externalUserId; }
        }

        public void Initialize()
        {
            Initialized = true;
        }

        /// <summary>
        /// Asks the user for push permission; this device grants it.
        /// </summary>
        public Task<bool> PromptForPushNotificationsWithUserResponse() => Task.FromResult(true);

        public Task<bool> SetExternalUserId(string externalUserId)
        {
            lock (locker) this.externalUserId = externalUserId;
            return Task.FromResult(true);
        }

        public Task<bool> RemoveExternalUserId()
        {
            lock (locker) externalUserId = null;
            return Task.FromResult(true);
        }
    }
}
