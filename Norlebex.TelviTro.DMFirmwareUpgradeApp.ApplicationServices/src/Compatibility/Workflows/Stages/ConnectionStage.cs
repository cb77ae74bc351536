/*
 * Runs the device-detection step of the compatibility workflow. While USB detection runs, each
 * newly reported device is checked by Id against the shared context's device collection. A new
 * device is marked Updatable or Ignored, depending on whether the upgrade strategy service can
 * handle it, then added to the collection and checked for upgrader obsolescence. The detection
 * handler is attached only for the length of the detection call. A ReadDataException sends the
 * workflow to the Failure stage with its reason, a cancel click finishes the workflow as
 * cancelled, and otherwise control passes to product selection.
 */
using System;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    /// <summary>
    /// Services arrive through the constructor, while Context is set through StageBase.Initialize
    /// before Process runs.
    /// </summary>
    public class ConnectionStage : StageBase
    {
        private readonly IDetectUsbDeviceService _detectUsbDeviceService;
        private readonly ILogService _logService;
        private readonly IUpgradeStrategyService _upgradeStrategyService;

        /// <summary>
        /// Each dependency goes through ArgumentNotNull, so a null service fails at construction
        /// rather than at first use.
        /// </summary>
        public ConnectionStage(IDetectUsbDeviceService detectUsbDeviceService, IUpgradeStrategyService upgradeStrategyService, ILogService logService)
        {
            _detectUsbDeviceService = detectUsbDeviceService.ArgumentNotNull(nameof(detectUsbDeviceService));
            _upgradeStrategyService = upgradeStrategyService.ArgumentNotNull(nameof(upgradeStrategyService));
            _logService = logService.ArgumentNotNull(nameof(logService));
        }

        /// <summary>
        /// Called by the detection service for each reported device. A device whose Id is already
        /// in Context.DeviceCollection is skipped, so a device reported twice is added once: if the
        /// collection holds Id A and A is reported again, nothing is logged or changed.
        /// </summary>
        private void DetectUsbDeviceServiceOnDeviceDetected(object sender, EventArgs<IProgrammableDevice> eventArgs)
        {
            var newProgrammableDevice = eventArgs.Data;

            if (Context.DeviceCollection.All(x => x.Device.Id != newProgrammableDevice.Device.Id))
            {
                _logService.InfoFormat("AUTOMATIC FW UPDATE: New USB Device detected (Serial: {0} / Name: {1} / FirmwareVersion: {2}.)", newProgrammableDevice.Device.Id, newProgrammableDevice.Device.ProductName, newProgrammableDevice.Device.FirmwareVersion);

                // Updatable is the default, and only a device the strategy service cannot handle
                // is lowered to Ignored. Ignored devices are still added, so later stages know
                // about them but filter them out.
                var deviceUpgradeState = DeviceUpgradeState.Updatable;

                if (!_upgradeStrategyService.CanHandle(newProgrammableDevice.Device))
                {
                    _logService.Warn("AUTOMATIC FW UPDATE: Firmware Version is too old - device is not compatible with RU (not a Roger device).");
                    deviceUpgradeState = DeviceUpgradeState.Ignored;
                }

                newProgrammableDevice.UpgradeInfo.DeviceUpgradeState = deviceUpgradeState;
                Context.DeviceCollection.Add(newProgrammableDevice);

                _logService.InfoFormat("AUTOMATIC FW UPDATE: Check if RU is obsolete vs USB attached product FW version : '{0}'.", newProgrammableDevice.Device.FirmwareVersion);
                // Obsolescence is reassessed for every new device; the flag read below is only
                // logged here.
                Context.AssessRogerUpgraderObsolescence(newProgrammableDevice.Device);

                if (Context.IsRogerUpgraderObsolete)
                {
                    _logService.Warn("AUTOMATIC FW UPDATE: this version of RU is obsolete.");
                }
                else
                {
                    _logService.InfoFormat("AUTOMATIC FW UPDATE: this version of RU is NOT obsolete.");
                }
            }
        }

        public override IEngineStageResult Process()
        {
            // Attaching before detection starts means no device reported during detection is
            // missed, and detaching in finally stops the handler from writing into the context
            // after this stage returns, by any path.
            _detectUsbDeviceService.DeviceDetected += DetectUsbDeviceServiceOnDeviceDetected;
            try
            {
                // The cancel condition is passed as a delegate rather than a value, so a cancel
                // request made after the call begins can still be seen.
                _detectUsbDeviceService.DetectDevicesAsync(Context, () => Context.IsCancelConnectionRequested);
            }
            catch (ReadDataException e)
            {
                _logService.Fatal("Exception while detecting devices...", e);

                Context.FailureInfo.Failure = e.Reason;

                return Context.MoveToStage(EngineStage.Failure);
            }
            finally
            {
                _detectUsbDeviceService.DeviceDetected -= DetectUsbDeviceServiceOnDeviceDetected;
            }

            // Checked after detection ends: a cancel click closes the workflow as cancelled
            // instead of moving on to selection.
            if (Context.IsCancelConnectionClicked)
            {
                return Context.FinishWorkflow(WorkflowResult.Cancel);
            }

            return Context.MoveToStage(EngineStage.SelectProducts);
        }
    }
}
