/*
 * Wraps one stored push notification message for display. All its properties read straight through
 * to that message, except Flag, the only mutable state. PushNotificationsViewModel sets Flag to
 * mark the newest unread messages.
 */
using SELTEVO.ApiClasses;
using System;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PushNotificationMessageViewModel : BaseViewModel
    {
        private readonly PushNotificationMessage message;
        private bool flag;

        private event Action resetFlag;

        public PushNotificationMessageViewModel(PushNotificationMessage message)
        {
            this.message = message;
        }

        public bool Flag 
        {
            get => flag;
            set => SetProperty(ref flag, value);
        }
        
        public long Id => message.Id;

        public string Title => message.Title;

        public string Text => message.Text;

        public string CreateDate => message.CreateDate;

        public string Action => message.Action;

        public int OccId => message.OccId;
    }
}
