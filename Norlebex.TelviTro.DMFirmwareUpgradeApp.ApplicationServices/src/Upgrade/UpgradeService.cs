/*
 * Exposes two commands that start the USB and DM firmware-upgrade workflows. Each command has its
 * own RunningState, and its can-execute check reads that state. The state's change event re-raises
 * CanExecuteChanged, so a bound control disables itself while its workflow runs and re-enables
 * afterwards. Because the states are separate, running one kind of upgrade does not block the
 * other.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Usb;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade
{
    public class UpgradeService : IUpgradeService
    {
        private readonly IWorkflowFactory _workflowFactory;

        private readonly RunningState _upgradeUsbDeviceState;
        private readonly Command _upgradeUsbDevice;

        private readonly RunningState _upgradeDmDeviceState;
        private readonly Command _upgradeDmDevice;

        public UpgradeService(IWorkflowFactory workflowFactory)
        {
            _workflowFactory = Guard.ArgumentNotNull(workflowFactory, nameof(workflowFactory));

            _upgradeUsbDeviceState = new RunningState();
            // The predicate ignores its argument and is true only while no USB upgrade is marked
            // as running.
            _upgradeUsbDevice = new Command(InitiateUpgradeUsbDeviceWorkflow, m => !_upgradeUsbDeviceState.IsRunning);
            // Without this handler, bound controls would not re-query the predicate when a run
            // starts or ends, and would keep showing a stale enabled state.
            _upgradeUsbDeviceState.IsRunningChanged += () => _upgradeUsbDevice.RaiseCanExecuteChanged();

            _upgradeDmDeviceState = new RunningState();
            _upgradeDmDevice = new Command(InitiateUpgradeDmDeviceWorkflow, m => !_upgradeDmDeviceState.IsRunning);
            _upgradeDmDeviceState.IsRunningChanged += () => _upgradeDmDevice.RaiseCanExecuteChanged();
        }

        public ICommand InitiateUpgradeUsbDeviceCommand => _upgradeUsbDevice;

        public ICommand InitiateUpgradeDmDeviceCommand => _upgradeDmDevice;

        #region UpgradeUsbDevice

        private void InitiateUpgradeUsbDeviceWorkflow(object parameter)
        {
            // A new workflow is requested on every execution, and it is created before the state
            // is marked, so an exception from the factory leaves the command enabled.
            var workflow = _workflowFactory.CreateWorkflow<IUpgradeUsbDeviceWorkflow>();
            // The using block disposes the marker returned by MarkAsRunning both on normal exit
            // and when Initialize or Run throws.
            using (_upgradeUsbDeviceState.MarkAsRunning())
            {
                workflow.Initialize();
                workflow.Run();
            }
        }

        #endregion

        #region UpgradeDmDevice

        private void InitiateUpgradeDmDeviceWorkflow(object parameter)
        {
            // This mirrors the USB path with its own state and command, so DM and USB upgrades are
            // tracked independently.
            var workflow = _workflowFactory.CreateWorkflow<IUpgradeDmDeviceWorkflow>();
            using (_upgradeDmDeviceState.MarkAsRunning())
            {
                workflow.Initialize();
                workflow.Run();
            }
        }

        #endregion
    }
}
