/*
 * Workflow that yields a SaveInventoryWorkflowResult. Initialize takes a repository, the inventory
 * association, and a flag requesting a new file.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    public interface ISaveInventoryWorkflow : IWorkflow<SaveInventoryWorkflowResult>
    {
        ISaveInventoryWorkflow Initialize(IInventoryRepository repository, InventoryFileAssociation inventory, bool forceNewFile);
    }
}
