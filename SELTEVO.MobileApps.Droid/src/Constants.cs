/*
 * Groups the string keys and small integer codes that the Android project shares, in one static
 * class.
 */
namespace SELTEVO.MobileApps.Droid
{
    public static class Constants
    {
        
        public const string NewPushMessageCount = "newPushMessageCount";
        public const string NotificationAction = "notificationaction";
        public const string OccId = "occid";
        public const int SAY_HELLO_TO_TIMESTAMP_SERVICE = 1;
        public const int GET_UTC_TIMESTAMP = 2;
    }
}
