/*
 * Workflow that yields a DetectDeviceWorkflowResult. Initialize takes the current inventory
 * association and a detection source (Usb or Dm).
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows
{
    public interface IDetectAndAddDeviceWorkflow : IWorkflow<DetectDeviceWorkflowResult>
    {
        IDetectAndAddDeviceWorkflow Initialize(InventoryFileAssociation currentInventory, DeviceDetectionSource source);
    }
}
