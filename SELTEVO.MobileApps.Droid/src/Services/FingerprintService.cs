/*
 * Reports whether fingerprint sign-in is usable on the device and starts a fingerprint check whose
 * outcome goes to callbacks that the caller supplies. CanUseFingerprint asks the platform
 * managers, through the stored context, for hardware, lock-screen, enrollment and permission
 * state. OpenFingerprintValidateView starts authentication with a newly built crypto object. It
 * then ties the callbacks' Cancel and Dispose events to the cancellation signal and to cleanup.
 */
using Android;
using AndroidX.Core.Content;
using Android.Content.PM;
using AndroidX.Core.Hardware.Fingerprint;
using AndroidX.Core.OS;
using SELTEVO.MobileApps.Services;
using Android.Content;
using Android.App;

namespace SELTEVO.MobileApps.Droid.Services
{
    public class FingerprintService : IFingerprintService
    {

        readonly Context context;

        public FingerprintService(Context context)
        {
            this.context = context;
        }


        public bool CanUseFingerprint
        {
            get
            {
                var fingerprintManager = FingerprintManagerCompat.From(context);
                var keyguardManager = (KeyguardManager)context.GetSystemService(Context.KeyguardService);
                var permissionState = ContextCompat.CheckSelfPermission(context, Manifest.Permission.UseFingerprint);
                // All four conditions must hold: a device with a sensor and a secure lock screen
                // but no enrolled fingerprint yields false.
                var isFinderprintOn = fingerprintManager.IsHardwareDetected && keyguardManager.IsKeyguardSecure && fingerprintManager.HasEnrolledFingerprints && permissionState == Permission.Granted;
                keyguardManager.Dispose();
                fingerprintManager.Dispose();
                return isFinderprintOn;
            }
        }

        public void OpenFingerprintValidateView(FingerprintManagerCallbacks callbacks)
        {

            var flags = 0;
            var cryptoObject = new CryptoObjectHelper().BuildCryptoObject();
            var cancel = new CancellationSignal();
            var fingerprintManager = FingerprintManagerCompat.From(context);
            var myAuthCallback = new MyAuthCallback(callbacks);

            void cancelOperation()
            {
                fingerprintManager.Dispose();
                cryptoObject.Dispose();
                cancel.Dispose();
            }

            // Authentication completes later through the callback, so raising Cancel stops it
            // through the signal, and raising Dispose releases the manager, crypto object and
            // signal.
            fingerprintManager.Authenticate(cryptoObject, flags, cancel, myAuthCallback, null);
            callbacks.Cancel += cancel.Cancel;
            callbacks.Dispose += cancelOperation;
        }
    }
}
