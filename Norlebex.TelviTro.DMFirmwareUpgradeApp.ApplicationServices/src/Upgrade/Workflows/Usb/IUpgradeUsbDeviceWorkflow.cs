/*
 * USB upgrade workflow that yields a WorkflowResult, with a parameterless Initialize; its base is
 * written with a partly qualified name.
 */
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb
{
    public interface IUpgradeUsbDeviceWorkflow : General.Presentation.Workflows.IWorkflow<WorkflowResult>
    {
        void Initialize();
    }
}
