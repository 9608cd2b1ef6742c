using SELTEVO.MobileApps.Services;

namespace SELTEVO.MobileApps.Models
{
    /// <summary>
    /// Creates the settings of UserSettings, so the storage behind them can be replaced.
    /// </summary>
    public interface IParametrFuctory
    {
        IBoolParametr CreateBool(string section, string parameter);
        IStringParametr CreateString(string section, string parameter);
        IIntegerParametr CreateInteger(string section, string parameter);
        IDateTimeParametr CreateDateTime(string section, string parameter);
        ISecureSettings<T> CreateSecure<T>(string section, string parameter);
    }
}
