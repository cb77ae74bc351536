/*
 * Asks the user for an inventory file to open, and shows errors for unreadable or wrongly
 * formatted files.
 */
using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IOpenInventoryWorkflowController
    {
        FileInfo AskForInventoryFile();
        void ShowFileNotReadableError();
        void ShowFileFormatError();
    }
}
