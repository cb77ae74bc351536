/*
 * Workflow that yields a ReadDataWorkflowResult; Initialize takes a ReadDataWorkflowMode and
 * returns nothing.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IReadDataWorkflow : IWorkflow<ReadDataWorkflowResult>
    {
        void Initialize(ReadDataWorkflowMode mode);
    }
}
