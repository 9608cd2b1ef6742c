/*
 * Exception that carries no message or data beyond its own type.
 */
using System;

namespace SELTEVO.ApiClasses
{
    public class AuthorizationException : Exception
    {
        public AuthorizationException()
        {
        }
    }
}
