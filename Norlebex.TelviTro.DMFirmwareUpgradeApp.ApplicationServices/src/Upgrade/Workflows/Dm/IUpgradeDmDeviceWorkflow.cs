/*
 * DM upgrade workflow that yields a WorkflowResult, with a parameterless Initialize.
 */
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm
{
    public interface IUpgradeDmDeviceWorkflow : IWorkflow<WorkflowResult>
    {
        void Initialize();
    }
}
