using System.Threading.Tasks;
using OneSignalSDK.Xamarin;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// Remote push through the push service; the service sends to the device by the external user
    /// id, which is the device's NativeId.
    /// </summary>
    public static class SharedPush
    {
        public static void Initialize() => OneSignal.Default.Initialize();

        /// <summary>
        /// Only iOS asks the user for push permission; Android has it from the install.
        /// </summary>
        public static void RegisterIOS()
        {
            if (Device.RuntimePlatform == Device.iOS)
                _ = OneSignal.Default.PromptForPushNotificationsWithUserResponse();
        }

        public static async Task SetExternalUserId(string id) => await OneSignal.Default.SetExternalUserId(id);

        public static void RemoveExternalUserId() => _ = OneSignal.Default.RemoveExternalUserId();
    }
}
