/*
 * Reads data from the DM device stored on the context, doing the read in a background task and
 * waiting for it. On success the data is stored on the context and the workflow moves to
 * DisplayData. On a ReadDataException the error is logged, its reason becomes the failure reason,
 * and the workflow moves to DisplayFailure.
 */
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
    public class ReadDataFromDmDeviceStage : IEngineStage
    {
        private readonly IDeviceAccessorService _deviceAccessorService;
        private readonly ILogService _logService;

        public ReadDataFromDmDeviceStage(IDeviceAccessorService deviceAccessorService, 
                                          [LogServiceName(typeof(ReadDataFromDmDeviceStage))] ILogService logService)
        {
            _deviceAccessorService = deviceAccessorService;
            _logService = logService;
        }

        public IEngineStageResult Process(IEngineContext context)
        {
            try
            {
                var devData = context.PerformTaskInBackground("ReadDataFromDmDevice", ReadDatatInBackgrond, context.Device)
                                .EndTask<DeviceData>();
                context.UpdateDeviceData(context.Device, devData);
                return context.MoveToStage(EngineStage.DisplayData);
            }
            catch (ReadDataException ex)
            {
                _logService.Warn("ReadDataFromDmDevice failed", ex);
                context.FailureReason = ex.Reason;
                return context.MoveToStage(EngineStage.DisplayFailure);
            }
        }


        public bool CanContinue(IEngineContext context) => false;


        /// <summary>
        /// Runs as the background task. TaskData is context.Device, cast with as, so a value other
        /// than an IDevice arrives at the accessor as null.
        /// </summary>
        private object ReadDatatInBackgrond(IBackgroundTaskUpdate backgroundTaskUpdate) => _deviceAccessorService.ReadDataFromDmDevice(backgroundTaskUpdate.TaskData as IDevice);
    }
}
