/*
 * Wraps a new AES/CBC cipher in the crypto object a fingerprint prompt takes; each call creates a
 * fresh cipher.
 */
using AndroidX.Core.Hardware.Fingerprint;
using Javax.Crypto;

namespace SELTEVO.MobileApps.Droid.Services
{
    public class CryptoObjectHelper
    {
        const string Transformation = "AES/CBC/PKCS7Padding";

        public FingerprintManagerCompat.CryptoObject BuildCryptoObject() =>
            new FingerprintManagerCompat.CryptoObject(Cipher.GetInstance(Transformation));
    }
}
