/*
 * Base for stored settings that joins section and parameter into one key; for example, section
 * "ui" and parameter "theme" give "ui:theme".
 */
namespace SELTEVO.MobileApps.Models
{
    public abstract class Settings
    {
        protected readonly string section;
        protected readonly string parameter;

        protected Settings(string section, string parameter)
        {
            this.parameter = parameter;
            this.section = section;
        }
        protected string Name => section + ":" +parameter;
    }
}
