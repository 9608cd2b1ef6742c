/*
 * Carries fingerprint results as assignable delegates, and carries dispose and cancel notices as
 * events that OnDispose and OnCancel raise only when they have subscribers.
 */
using System;

namespace SELTEVO.MobileApps.Services
{
    public class FingerprintManagerCallbacks
    {
        public Action OnAuthenticationSucceeded;

        public Action OnAuthenticationFailed;

        public event Action Dispose;

        public event Action Cancel;

        public void OnDispose()
        {
            this.Dispose?.Invoke();
        }

        public void OnCancel()
        {

            this.Cancel?.Invoke();
        }
    }
}
