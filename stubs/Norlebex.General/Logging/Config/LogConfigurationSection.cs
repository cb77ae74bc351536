// Stand-in for the maker's shared Norlebex.General library: the "LogConfiguration" app.config section,
// e.g. <LogConfiguration severity="Info" fileName="DMFirmwareUpgradeApp.log" />.
using System.Configuration;
using Norlebex.General.Core.Logging;
using Norlebex.General.Logging.Infrastructure;

namespace Norlebex.General.Logging.Config
{
    public class LogConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("severity", DefaultValue = LogSeverity.Info)]
        public LogSeverity Severity
        {
            get { return (LogSeverity)this["severity"]; }
            set { this["severity"] = value; }
        }

        [ConfigurationProperty("fileName", DefaultValue = "Log.txt")]
        public string FileName
        {
            get { return (string)this["fileName"]; }
            set { this["fileName"] = value; }
        }

        public void Configure(ILogFacilitiesManagerConfiguration configuration)
        {
            configuration.Severity = Severity;
            if (!string.IsNullOrEmpty(FileName)) configuration.AddLogFile(FileName);
        }
    }
}
