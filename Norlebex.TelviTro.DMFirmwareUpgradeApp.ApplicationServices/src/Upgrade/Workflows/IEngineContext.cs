/*
 * Defines the state shared by the upgrade stages. It holds the current device, a write-only
 * failure reason and relay flag, a cancel-detection flag and the selected firmware. Stages pass in
 * the list of valid firmwares and report install progress as a number plus a message.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public interface IEngineContext : IWorkflowStateMachineContext<WorkflowResult, EngineStage, UserAction>
    {
        IDevice Device { get; set; }
        object FailureReason { set; }
        bool IsCancelDetectionRequested { get; }
        bool IsRelayDetected { set; }
        Firmware SelectedFirmware { get; }

        void SetValidFirmwares(IList<Firmware> validFirmwares);
        void UpdateInstallFirmwareProgress(double progress, string message);

        void AssessRogerUpgraderObsolescence(IDevice device);
    }
}
