/*
 * Request and result shapes for signing in, creating an account, recovering a password and
 * exchanging tokens, plus an API version pair and a token reply that carries its own base address.
 */
namespace SELTEVO.ApiClasses
{
    public class LoginReqest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
    /// <summary>
    /// The pair issued by login and refresh; the refresh endpoint takes the whole pair back.
    /// </summary>
    public class AuthToken
    {
        public string Acsses { get; set; }
        public string Refresh { get; set; }
    }
    public class CurrentVersionApi
    {
        public int Major { get; set; }
        public int Minor { get; set; }
    }
    public class CreateAccountReqest
    {
        public int OccId { get; set; }
        public int AuthCode { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
    public class RecoveryPasswordReqest
    {
        public string Email { get; set; }
        public int OccId { get; set; }
        public string Token { get; set; }
        public string NewPassword { get; set; }
    }
    /// <summary>
    /// Has no members; Json.NET writes an instance as an empty object.
    /// </summary>
    public class InstallAppReqest
    {
    }
    public class PiramidaApiTokenResponse
    {
        public string baseUrl { get; set; }
        /// <summary>
        /// global:: is needed here: inside SELTEVO.ApiClasses the bare name ApiClasses would
        /// resolve to this namespace, not to the separate ApiClasses.Piramida one.
        /// </summary>
        public global::ApiClasses.Piramida.OauthResponse OauthResponse { get; set; }
    }
}
