/*
 * Defines the state shared by the compatibility workflow's stages. It holds read-only flags for
 * connection and programming choices, the programmable-device collection, and info objects for
 * programming, connection and failure. IsCancelProgrammingRequested is the only member with a
 * setter.
 */
using System.Collections.Generic;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface IEngineContext : IWorkflowStateMachineContext<WorkflowResult, EngineStage, UserAction>
    {
        bool UseRoger { get; }
        bool IsCancelConnectionRequested { get; }
        bool IsCancelConnectionClicked { get; }
        bool IsContinueConnectionClicked { get; }
        bool IsCancelProgrammingRequested { get; set; }
        bool ShouldShowUpdateWarning { get; }
        bool IsRogerUpgraderObsolete { get; }
        /// <summary>
        /// The getter hands out an ICollection, so callers can add or remove devices even though
        /// there is no setter.
        /// </summary>
        ICollection<IProgrammableDevice> DeviceCollection { get; }
        IProgrammingInfo ProgrammingInfo { get; }
        IConnectionInfo ConnectionInfo { get; }
        IFailureInfo FailureInfo { get; }

        void AssessRogerUpgraderObsolescence(IDevice device);
    }
}
