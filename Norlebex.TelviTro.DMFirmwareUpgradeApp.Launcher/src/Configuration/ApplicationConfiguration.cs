/*
 * Maps the four required attributes of the ApplicationConfiguration section to string properties,
 * each reading and writing the base indexer under its own attribute name; if an attribute is
 * missing, loading the section fails.
 */
using System.Configuration;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration
{
    /// <summary>
    /// Strongly typed application configuration section.
    /// </summary>
    internal class ApplicationConfiguration : ConfigurationSection
    {
        [ConfigurationProperty("ApplicationName", IsRequired = true)]
        public string ApplicationName
        {
            get { return (string) base["ApplicationName"]; }
            set { base["ApplicationName"] = value; }
        }

        [ConfigurationProperty("ApplicationVersion", IsRequired = true)]
        public string ApplicationVersion
        {
            get { return (string) base["ApplicationVersion"]; }
            set { base["ApplicationVersion"] = value; }
        }

        /// <summary>
        /// May contain the %COMMONAPPDATA% token, which InfrastructureEnvironment replaces with the
        /// common application data folder.
        /// </summary>
        [ConfigurationProperty("DataDirectoryPath", IsRequired = true)]
        public string DataDirectoryPath
        {
            get { return (string) base["DataDirectoryPath"]; }
            set { base["DataDirectoryPath"] = value; }
        }

        /// <summary>
        /// Holds one semicolon-separated string, which InfrastructureEnvironment splits into
        /// separate assembly names.
        /// </summary>
        [ConfigurationProperty("LocalizationResourceAssemblyNames", IsRequired = true)]
        public string LocalizationResourceAssemblyNames
        {
            get { return (string)base["LocalizationResourceAssemblyNames"]; }
            set { base["LocalizationResourceAssemblyNames"] = value; }
        }
    }
}
