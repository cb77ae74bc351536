/*
 * Runs the firmware installation for the device and the firmware chosen earlier, as a background
 * task named "Install Firmware". The engine context is passed as task data, so the background
 * method reads the device and selected firmware from it. Each progress report from the device
 * service is dispatched to the GUI thread, where it is logged and written to the context. An
 * InstallFirmwareException caught around EndTask stores its reason in FailureReason and moves to
 * DisplayFailure; otherwise the stage moves to Finish.
 */
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
    public class InstallFirmwareStage : IEngineStage
    {
        private readonly IDeviceFirmwareService _firmwareService;
        private readonly ILogService _logService;

        public InstallFirmwareStage(IDeviceFirmwareService firmwareService, [LogServiceName] ILogService logService)
        {
            _firmwareService = Guard.ArgumentNotNull(firmwareService, nameof(firmwareService));
            _logService = Guard.ArgumentNotNull(logService, nameof(logService));
        }

        public IEngineStageResult Process(IEngineContext context)
        {
            try
            {
                // EndTask is called directly on the started task, and only
                // InstallFirmwareException is caught here, so exceptions of any other type
                // propagate out of Process.
                context.PerformTaskInBackground("Install Firmware",
                                                InstallFirmwareInBackground,
                                                context).EndTask();
            }
            catch (InstallFirmwareException exception)
            {
                context.FailureReason = exception.Reason;
                return context.MoveToStage(EngineStage.DisplayFailure);
            }

            return context.MoveToStage(EngineStage.Finish);
        }

        private object InstallFirmwareInBackground(Norlebex.General.Presentation.Threading.IBackgroundTaskUpdate arg)
        {
            var context = (IEngineContext)arg.TaskData;

            _firmwareService.InstallFirmware(context.Device,
                                             context.SelectedFirmware,
                                             (finished, message) => context.DispatchToGuiThread(() => ProgressCallback(context, finished, message)));
            return true;
        }

        private void ProgressCallback(IEngineContext context, uint actualProgressPercentage, string message)
        {
            _logService.DebugFormat($@"InstallFirmware Progress = {{0}} %]", actualProgressPercentage);
            context.UpdateInstallFirmwareProgress(actualProgressPercentage, message);
        }
    }
}
