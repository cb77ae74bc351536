/*
 * Upgrades the firmware of the devices gathered in the shared context, one device per round.
 * Process first reclassifies every known device against the selected upgrade strategy, then builds
 * a list of the devices still Updatable whose target firmware differs from the installed version.
 * Each round re-detects connected USB devices, installs firmware on the first listed device found
 * connected through a background task, and removes that device from the list. Rounds repeat until
 * the list is empty or a programming cancel is requested. A read or install exception sends the
 * workflow to Failure; otherwise it moves on to Finish.
 */
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages
{
    public class ProgrammingStage : StageBase
    {
        private readonly IDetectUsbDeviceService _detectUsbDeviceService;
        private readonly ILogService _logService;
        private readonly IUpgradeStrategyService _upgradeStrategyService;

        public ProgrammingStage(IDetectUsbDeviceService detectUsbDeviceService, IUpgradeStrategyService upgradeStrategyService, ILogService logService)
        {
            _upgradeStrategyService = upgradeStrategyService.ArgumentNotNull(nameof(upgradeStrategyService));
            _detectUsbDeviceService = detectUsbDeviceService.ArgumentNotNull(nameof(detectUsbDeviceService));
            _logService = logService.ArgumentNotNull(nameof(logService));
        }

        public override IEngineStageResult Process()
        {
            // Reset so that a cancel left over from an earlier visit to this stage, such as before
            // Back from Finish, does not stop the new run at once.
            Context.IsCancelProgrammingRequested = false;

            // Must run before GetDevicesToUpgrade, since that method keeps only the devices still
            // Updatable after this reclassification.
            UpdateDeviceUpgradeStates();

            var devicesToUpdate = GetDevicesToUpgrade();

            // A round that finds no listed device connected removes nothing, so the loop keeps
            // detecting until a listed device is plugged in or cancel is requested.
            while (devicesToUpdate.Count > 0 && !Context.IsCancelProgrammingRequested)
            {
                _logService.InfoFormat("Got {0} device(s) waiting for upgrade.", devicesToUpdate.Count);

                // Either exception type ends the whole run; the reason is stored in FailureInfo
                // for the Failure stage to show.
                try
                {
                    RunUpgradeRound(Context, devicesToUpdate);
                }
                catch (ReadDataException e)
                {
                    _logService.Fatal("Exception while detecting device before programming", e);
                    Context.FailureInfo.Failure = e.Reason;
                    return Context.MoveToStage(EngineStage.Failure);
                }
                catch (InstallFirmwareException e)
                {
                    _logService.Fatal("Exception during firmware installation", e);
                    Context.FailureInfo.Failure = e.Reason;
                    return Context.MoveToStage(EngineStage.Failure);
                }
            }

            _logService.InfoFormat("Upgrade stopped/finished, there are {0} device(s) remaining.", devicesToUpdate.Count);

            // Finished is set only when every listed device was upgraded; after a cancel with
            // devices left, the programming state stays as it was.
            if (devicesToUpdate.Count == 0)
            {
                Context.ProgrammingInfo.ProgrammingState = ProgrammingState.Finished;
            }

            // After a normal end the stage waits for the user before moving to Finish, and the
            // returned action is not examined; a cancel skips the wait.
            if (!Context.IsCancelProgrammingRequested)
            {
                Context.WaitForUserAction();
            }

            return Context.MoveToStage(EngineStage.Finish);
        }

        /// <summary>
        /// Returns the Updatable devices that really need new firmware. As a side effect it writes
        /// each device's target version into UpgradeInfo.NewFirmwareVersion and marks a device
        /// UnNecessaryUpgrade when that target equals its current version. For example, a device at
        /// version X with target X drops out of the result, while one with target Y stays.
        /// </summary>
        private List<IProgrammableDevice> GetDevicesToUpgrade()
        {
            var devicesToUpdate = Context.DeviceCollection.Where(device => device.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Updatable).ToList();

            foreach (var programmableDevice in devicesToUpdate)
            {
                var targetProductFw = _upgradeStrategyService.GetTargetFirmware(Context.ConnectionInfo.SelectedUpgradeStrategy, programmableDevice.Device);
                programmableDevice.UpgradeInfo.NewFirmwareVersion = targetProductFw.Version;

                if (programmableDevice.UpgradeInfo.NewFirmwareVersion == programmableDevice.Device.FirmwareVersion)
                {
                    programmableDevice.UpgradeInfo.DeviceUpgradeState = DeviceUpgradeState.UnNecessaryUpgrade;
                }
            }

            return devicesToUpdate
                .Where(x => x.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Updatable)
                .ToList();
        }

        /// <summary>
        /// Reclassifies every device in the collection: one not compatible with the selected
        /// strategy becomes Ignored, and an Updatable device whose type value is 44, 53 or 68
        /// becomes UnNecessaryUpgrade. The compatibility check runs first, so an incompatible
        /// device of those types ends as Ignored. Nothing here sets a device back to Updatable.
        /// </summary>
        private void UpdateDeviceUpgradeStates()
        {
            foreach (var device in Context.DeviceCollection)
            {
                if (!_upgradeStrategyService.IsCompatible(Context.ConnectionInfo.SelectedUpgradeStrategy, device.Device))
                {
                    device.UpgradeInfo.DeviceUpgradeState = DeviceUpgradeState.Ignored;
                }

                var ignoredDeviceTypes = new[] { 44, 53, 68 };
                if (ignoredDeviceTypes.Contains((int) device.Device.Type) && device.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Updatable)
                {
                    device.UpgradeInfo.DeviceUpgradeState = DeviceUpgradeState.UnNecessaryUpgrade;
                }
            }
        }

        /// <summary>
        /// One upgrade round. Detection uses the programming cancel flag as its stop condition. The
        /// first device in list order whose Id matches a connected device is picked, so at most one
        /// device is upgraded per round, in collection order.
        /// </summary>
        private void RunUpgradeRound(IEngineContext context, ICollection<IProgrammableDevice> devicesToUpdate)
        {
            var devices = _detectUsbDeviceService.DetectDevices(context, () => context.IsCancelProgrammingRequested);
            var updatableDevice = devicesToUpdate.FirstOrDefault(device => devices.Any(connectedDevice => connectedDevice.Id == device.Device.Id));

            // No listed device is connected. If a connected device is missing from the whole
            // collection, the state becomes RequiresReplugDeviceVisible, and the caller's loop
            // runs another round.
            if (updatableDevice == null)
            {
                var anyNewDevices = devices.Any(device => Context.DeviceCollection.All(knownDevice => knownDevice.Device.Id != device.Id));
                if (anyNewDevices)
                {
                    context.ProgrammingInfo.ProgrammingState = ProgrammingState.RequiresReplugDeviceVisible;
                }

                return;
            }

            _logService.InfoFormat("Start firmware installation for device (ID: {0})", updatableDevice.Device.Id);
            context.PerformTaskInBackground("Install Firmware", UpdateDeviceRunner, updatableDevice).EndTask();

            // Reached only after the background task call above returns, so each successful
            // install removes exactly one device from the list.
            devicesToUpdate.Remove(updatableDevice);
        }

        /// <summary>
        /// Body of the background task, with the chosen device passed as TaskData. It marks the
        /// device Updating, copies progress and message from the strategy service into its
        /// UpgradeInfo through the callback, and marks it Updated once UpdateDevice returns; the
        /// returned true carries nothing further here.
        /// </summary>
        private object UpdateDeviceRunner(IBackgroundTaskUpdate arg)
        {
            var updatableDevice = (IProgrammableDevice) arg.TaskData;

            updatableDevice.UpgradeInfo.DeviceUpgradeState = DeviceUpgradeState.Updating;
            Context.ProgrammingInfo.ProgrammingState = ProgrammingState.Upgrading;
            Globals.InstallFirmwareProgressCallback callback =
                (percentageOfProgression, message) =>
                {
                    updatableDevice.UpgradeInfo.Message = message;
                    updatableDevice.UpgradeInfo.Progress = percentageOfProgression;
                };

            var upgradeStrategy = Context.ConnectionInfo.SelectedUpgradeStrategy;
            _upgradeStrategyService.UpdateDevice(upgradeStrategy, updatableDevice.Device, callback);
            Context.ProgrammingInfo.ProgrammingState = ProgrammingState.Upgrading;

            updatableDevice.UpgradeInfo.DeviceUpgradeState = DeviceUpgradeState.Updated;

            return true;
        }
    }
}
