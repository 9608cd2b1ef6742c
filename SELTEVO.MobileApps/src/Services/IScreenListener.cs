/*
 * Declares three parameterless events for screen-on, screen-off and user-present notifications.
 */
using System;

namespace SELTEVO.MobileApps.Services
{
    public interface IScreenListener
    {
        event Action OnScreenOn;
        event Action OnScreenOff;
        event Action OnUserPresent;
    }
}
