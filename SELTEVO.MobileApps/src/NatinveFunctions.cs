/*
 * Gathers the platform host's callbacks, services and values into one object, which
 * UseNatinveFunctions registers as a singleton.
 */
using System;
using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps
{
    public class NatinveFunctions
    {
        public event Action<string, bool> OnChengePushToken;

		/// <summary>
		/// Закрытие приложения
		/// </summary>
		public Action CloseApp;
        public string NativeId;
		public INotificationService NotificationService;
		public IFingerprintService FingerprintService;
        public IScreenListener ScreenListener;
		public StatusBarFrame StatusBar;
        public string AppVersion;


        /// <summary>
        /// Invoke is called without a null check, so a handler must be attached to
        /// OnChengePushToken first.
        /// </summary>
        public void ChengePushToken(string token, bool isChenged) => OnChengePushToken.Invoke(token, isChenged);
    }
}
