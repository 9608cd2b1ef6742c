/*
 * Plain data for a flyout menu entry: an Id, a Title and a TargetType that defaults to this class.
 */
using System;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PushNotificationsViewModelFlyoutMenuItem
    {
        public PushNotificationsViewModelFlyoutMenuItem()
        {
            TargetType = typeof(PushNotificationsViewModelFlyoutMenuItem);
        }
        public int Id { get; set; }
        public string Title { get; set; }

        public Type TargetType { get; set; }
    }
}
