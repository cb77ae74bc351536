/*
 * Describes the read-data wizard that the engine drives through EngineStage values. It offers
 * commands to continue, cancel, cancel detection, copy, print and edit the user, along with the
 * detection, device-data and failure objects. Mode chooses between editing customer data and
 * fetching data once.
 */
using System.Windows.Input;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IReadDataWizard : IEngineBasedWizard<EngineStage>
    {
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
        ICommand CancelDetectionCommand { get; }
        ICommand CopyToClipBoardCommad { get; }
        ICommand PrintCommad { get; }
        ICommand EditUserCommand { get; }
        IDeviceDataInfo DeviceData { get; }
        IDetectInfo DetectInfo { get; }
        IFailureInfo FailureInfo { get; }

		bool IsRogerUpgraderObsolete { get; }
		ReadDataWorkflowMode Mode { get; }
    }
}
