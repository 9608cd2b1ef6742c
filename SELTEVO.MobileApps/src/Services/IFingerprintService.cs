namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// The platform's fingerprint scanner; the result comes back through the callbacks.
    /// </summary>
    public interface IFingerprintService
    {
        bool CanUseFingerprint { get; }
        void OpenFingerprintValidateView(FingerprintManagerCallbacks callbacks);
    }
}
