/*
 * Loads and saves an inventory against a FileInfo; CloseInventory takes no file argument.
 */
using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IInventoryRepository
    {
        IInventory LoadInventory(FileInfo file);
        void SaveInventory(IInventory inventory, FileInfo file);

        void CloseInventory();
    }
}
