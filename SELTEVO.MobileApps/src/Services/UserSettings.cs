using System;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// Settings of the user and the device. The token and the PIN code are kept in secure storage,
    /// everything else in plain preferences. The keys must never change, or stored values are lost.
    /// </summary>
    public class UserSettings
    {
        readonly object newMessageCountLocker = new object();
        event EventHandler<int> newMessageCountChenged;

        public UserSettings(IParametrFuctory fuctory)
        {
            WasConnect = fuctory.CreateBool("App", "WasConnect");
            WasLogin = fuctory.CreateBool("Login", "WasLogin");
            InstalledPinCode = fuctory.CreateBool("Login", "InstalledPinCode");
            BeginRecoverry = fuctory.CreateBool("Login", "BeginRecoverry");
            Email = fuctory.CreateString("Login", "Email");
            OccId = fuctory.CreateString("Login", "OccId");
            AuthToken = fuctory.CreateSecure<AuthToken>("Login", "AuthToken");
            PinCode = fuctory.CreateSecure<string>("Login", "PinCode");
            TakePushMessages = fuctory.CreateBool("Push", "TakePushMessages");
            PushDiviceIdChenged = fuctory.CreateBool("Push", "PushDiviceIdChenged");
            PushDiviceId = fuctory.CreateString("Push", "PushDiviceId");
            NewMessageCount = fuctory.CreateInteger("Push", "newPushMessageCount");
            AppealsSurname = fuctory.CreateString("Appeals", "Surname");
            AppealsName = fuctory.CreateString("Appeals", "Name");
            AppealsSecname = fuctory.CreateString("Appeals", "Secname");
            AppealsPfoneNumber = fuctory.CreateString("Appeals", "PfoneNumber");
        }

        public IBoolParametr WasConnect { get; }
        public IBoolParametr WasLogin { get; }
        public IBoolParametr InstalledPinCode { get; }
        /// <summary>
        /// Set when a recovery token was requested, so the next start opens the token input page.
        /// </summary>
        public IBoolParametr BeginRecoverry { get; }
        public IStringParametr Email { get; }
        /// <summary>
        /// Personal account given with the recovery request.
        /// </summary>
        public IStringParametr OccId { get; }
        public ISecureSettings<AuthToken> AuthToken { get; }
        public ISecureSettings<string> PinCode { get; }
        /// <summary>
        /// Whether the background job pulls push messages; on while the user is logged in.
        /// </summary>
        public IBoolParametr TakePushMessages { get; }
        public IBoolParametr PushDiviceIdChenged { get; }
        public IStringParametr PushDiviceId { get; }
        /// <summary>
        /// Number of push messages not yet seen; changed through SetNewMessageCount and
        /// AddNewMessageCount, so subscribers learn of it.
        /// </summary>
        public IIntegerParametr NewMessageCount { get; }
        public IStringParametr AppealsSurname { get; }
        public IStringParametr AppealsName { get; }
        public IStringParametr AppealsSecname { get; }
        public IStringParametr AppealsPfoneNumber { get; }

        public void SubscribeToNewMessageCountChenge(EventHandler<int> handler) => newMessageCountChenged += handler;

        public void SetNewMessageCount(object sender, int count)
        {
            lock (newMessageCountLocker)
                NewMessageCount.Set(count);
            newMessageCountChenged?.Invoke(sender, count);
        }

        /// <summary>
        /// Adds delta to the stored count and returns the new total.
        /// </summary>
        public int AddNewMessageCount(object sender, int delta)
        {
            int count;
            lock (newMessageCountLocker)
            {
                count = NewMessageCount.Get() + delta;
                NewMessageCount.Set(count);
            }
            newMessageCountChenged?.Invoke(sender, count);
            return count;
        }
    }
}
