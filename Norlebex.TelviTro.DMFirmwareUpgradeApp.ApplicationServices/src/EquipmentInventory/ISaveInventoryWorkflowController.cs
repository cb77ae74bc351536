/*
 * Asks the user for a destination file, starting from a suggested file name.
 */
using System.IO;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface ISaveInventoryWorkflowController
    {
        FileInfo AskForDestinationFile(string suggestedFileName);
    }
}
