/*
 * Asks whether to save unsaved changes, answering Yes, No or Cancel.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface ISavePendingInventoryChangesWorkflowController
    {
        UserResponse AskSaveUnsavedChanges();
    }
}
