using System;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// Thrown to signal a missing bearer authorization; carries no message.
    /// </summary>
    public class NoBearerAuthorizationException : Exception
    {
        public NoBearerAuthorizationException()
        {
        }
    }
}
