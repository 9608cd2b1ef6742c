/*
 * Forwards fingerprint scan results to the app: a success or a failed scan calls the matching
 * delegate, if one is set.
 */
using AndroidX.Core.Hardware.Fingerprint;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Droid.Services
{
    /// <summary>
    /// Hands the result of a fingerprint scan to the app's callbacks.
    /// </summary>
    public class MyAuthCallback : FingerprintManagerCompat.AuthenticationCallback
    {
        readonly FingerprintManagerCallbacks callbacks;

        public MyAuthCallback(FingerprintManagerCallbacks callbacks)
        {
            this.callbacks = callbacks;
        }

        /// <summary>
        /// A null-conditional call, so an unset delegate makes the event a no-op. Errors and help
        /// messages are not overridden and go to the base class only.
        /// </summary>
        public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result) =>
            callbacks.OnAuthenticationSucceeded?.Invoke();

        public override void OnAuthenticationFailed() => callbacks.OnAuthenticationFailed?.Invoke();
    }
}
