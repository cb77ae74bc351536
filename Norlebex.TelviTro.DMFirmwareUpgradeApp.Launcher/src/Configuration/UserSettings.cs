using System.Configuration;
using System.IO;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration
{
    /// <summary>
    /// Persists user settings.
    /// </summary>
    public class UserSettings : ApplicationSettingsBase, IInventoryServiceUserSettings
    {
        /// <summary>
        /// Holds the last opened inventory file.
        /// </summary>
        public FileInfo LastOpenedInventory
        {
            // Blank or whitespace stored values read as "no inventory" rather than a FileInfo for
            // an invalid path.
            get
            {
                var lastUsedInventory = LastUsedInventory;
                return string.IsNullOrWhiteSpace(lastUsedInventory) ? null : new FileInfo(lastUsedInventory);
            }
            // Stores the full path so the value does not depend on the working directory in the
            // next session.
            set { LastUsedInventory = value == null ? null : value.FullName; }
        }

        /// <summary>
        /// The serialized nullable filename of the last opened inventory file.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue(null)]
        public string LastUsedInventory
        {
            // Returns null when nothing has been saved yet.
            get { return this["LastUsedInventory"] as string; }
            set { this["LastUsedInventory"] = value; }
        }
     }
}
