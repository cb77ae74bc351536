/*
 * Describes the upgrade wizard that the engine drives through EngineStage values. It offers
 * commands to continue, cancel or cancel detection, and objects for detection, failure, firmware
 * choices, device info and install progress. It reuses IDetectInfo and IDeviceInfo from the
 * read-data workflows.
 */
using System.Windows.Input;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
	public interface IUpgradeWizard : IEngineBasedWizard<EngineStage>
    {
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
        ICommand CancelDetectionCommand { get; }
        IDetectInfo DetectInfo { get; }
        IFailureInfo FailureInfo { get; }
        IFirmwaresInfo FirmwaresInfo { get; }
        IDeviceInfo DeviceInfo { get; }
        IInstallFirmwareProgressInfo InstallFirmwareProgressInfo { get; }
        bool IsRogerUpgraderObsolete { get; }
    }
}
