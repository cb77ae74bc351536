/*
 * Workflow that yields a SaveInventoryWorkflowResult. Initialize takes a repository and an
 * inventory file association and returns an IAskSaveChangesWorkflow.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    public interface IAskSaveChangesWorkflow : IWorkflow<SaveInventoryWorkflowResult>
    {
        IAskSaveChangesWorkflow Initialize(IInventoryRepository repository, InventoryFileAssociation inventory);
    }
}
