/*
 * Asks the user to confirm deleting the selected devices and returns the answer as a bool.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IDeleteSelectedDevicesWorkflowController
    {
        bool AskReallyDeleteSelectedDevices();
    }
}
