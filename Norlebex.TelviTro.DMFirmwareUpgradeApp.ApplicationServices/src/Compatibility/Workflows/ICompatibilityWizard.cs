/*
 * Describes the compatibility wizard that the engine drives through EngineStage values. It offers
 * commands for each step and objects for the connection, programming and failure state. It also
 * holds the programmable devices the wizard works on and flags for the update warning and the
 * Roger upgrader.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface ICompatibilityWizard : IEngineBasedWizard<EngineStage>
    {
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
        ICommand ContinueConnectionCommand { get; }
        ICommand CancelConnectionCommand { get; }
        ICommand FinishProgrammingCommand { get; }
        /// <summary>
        /// CopyToClipBoardCommad and PrintCommad are spelled as shown, so implementers and bindings
        /// must use these exact names.
        /// </summary>
        ICommand CopyToClipBoardCommad { get; }
        ICommand PrintCommad { get; }
        ICommand BackCommand { get; }
        IConnectionInfo ConnectionInfo { get; }
        IFailureInfo FailureInfo { get; }
        IProgrammingInfo ProgrammingInfo { get; }
        ICollection<IProgrammableDevice> DeviceCollection { get; }
        bool ShouldShowUpdateWarning { get; }
        bool UseRoger { get; set; }
        bool IsRogerUpgraderObsolete { get; set; }
    }
}
