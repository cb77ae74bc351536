using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    /// <summary>
    /// The user settings the inventory keeps between sessions.
    /// </summary>
    public interface IInventoryServiceUserSettings
    {
        /// <summary>
        /// Null when no inventory is open.
        /// </summary>
        FileInfo LastOpenedInventory { get; set; }
    }
}
