/*
 * Workflow that yields a WorkflowResult. Initialize takes the current inventory file association
 * and returns an IDeleteSelectedDevicesWorkflow.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    public interface IDeleteSelectedDevicesWorkflow : IWorkflow<WorkflowResult>
    {
        IDeleteSelectedDevicesWorkflow Initialize(InventoryFileAssociation currentInventory);
    }
}
