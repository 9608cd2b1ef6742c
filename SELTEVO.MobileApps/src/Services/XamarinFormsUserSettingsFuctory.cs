/*
 * Implements IParametrFuctory by wrapping each section and key pair in a new parameter object of
 * the matching kind. No state is kept here, so every call returns a fresh object.
 */
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Services
{
    /// <summary>
    /// Settings over Xamarin.Essentials: plain ones in Preferences, secure ones in SecureStorage.
    /// </summary>
    public class XamarinFormsUserSettingsFuctory : IParametrFuctory
    {
        public IBoolParametr CreateBool(string section, string parameter) => new BoolParametr(section, parameter);

        public IStringParametr CreateString(string section, string parameter) => new StringParametr(section, parameter);

        public IIntegerParametr CreateInteger(string section, string parameter) => new IntegerParametr(section, parameter);

        public IDateTimeParametr CreateDateTime(string section, string parameter) => new DateTimeParametr(section, parameter);

        /// <summary>
        /// T is whatever type the caller stores; UserSettings uses it for AuthToken and for string.
        /// </summary>
        public ISecureSettings<T> CreateSecure<T>(string section, string parameter) => new SecureSettings<T>(section, parameter);
    }
}
