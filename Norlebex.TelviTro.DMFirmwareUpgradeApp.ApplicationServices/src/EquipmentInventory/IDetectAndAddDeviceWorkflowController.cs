/*
 * Asks the user whether a duplicate device should still be added, answering with a bool.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IDetectAndAddDeviceWorkflowController
    {
        bool AskUserAddDuplicateDevice();
    }
}
