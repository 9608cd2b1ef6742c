/*
 * Plain field containers: an action string and an OccId, with the event args adding a title and a
 * message.
 */
using System;

namespace SELTEVO.MobileApps.Models
{
    public class NotificationData
    {
        public string Action;
        public int OccId;
    }
    public class NotificationEventArgs: EventArgs
    {
        public string Title;
        public string Message;
        public string Action;
        public int OccId;
    }
}
