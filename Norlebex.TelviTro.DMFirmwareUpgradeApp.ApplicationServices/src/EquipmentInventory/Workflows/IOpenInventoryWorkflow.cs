/*
 * Workflow whose result is an InventoryFileAssociation. Initialize takes the repository to load
 * through and returns the workflow interface.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    public interface IOpenInventoryWorkflow : IWorkflow<InventoryFileAssociation>
    {
        IOpenInventoryWorkflow Initialize(IInventoryRepository repository);
    }
}
