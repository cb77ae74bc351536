using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration
{
    /// <summary>
    /// Defines file names and settings that are part of the Launcher package.
    /// </summary>
    internal class Constants
    {
        // Directory and file names
        internal const string ConfigDirectory = "Config";
        /// <summary>
        /// Subfolder of the brand application data directory; GetLogDirectory combines it with that
        /// directory.
        /// </summary>
        internal const string LogDirectory = "Log";
    }
}
