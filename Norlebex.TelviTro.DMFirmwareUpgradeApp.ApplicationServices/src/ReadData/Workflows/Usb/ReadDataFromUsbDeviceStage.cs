/*
 * Reads data from the USB device stored on the context, doing the read in a background task and
 * waiting for the result. On success the data is stored on the context and the workflow moves to
 * DisplayData. On a ReadDataException the error is logged, its reason becomes the failure reason,
 * and the workflow moves to DisplayFailure.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
    public class ReadDataFromUsbDeviceStage : IEngineStage
    {
        private readonly IDeviceAccessorService _deviceAccessorService;
        private readonly ILogService _logService;

        public ReadDataFromUsbDeviceStage(IDeviceAccessorService deviceAccessorService,
                                          [LogServiceName(typeof(ReadDataFromUsbDeviceStage))] ILogService logService)
        {
            _deviceAccessorService = deviceAccessorService;
            _logService = logService;
        }

        public IEngineStageResult Process(IEngineContext context)
        {
            try
            {
                // The device is passed as the task's data object, and the result comes back as
                // DeviceData through EndTask.
                var devData = context.PerformTaskInBackground("ReadDataFromUsb", ReadDatatInBackground, context.Device)
                                .EndTask<DeviceData>();
                context.UpdateDeviceData(context.Device, devData);
                return context.MoveToStage(EngineStage.DisplayData);
            }
            catch (ReadDataException ex)
            {
                _logService.Warn("ReadDataFromUsb failed", ex);
                context.FailureReason = ex.Reason;
                return context.MoveToStage(EngineStage.DisplayFailure);
            }
        }


        public bool CanContinue(IEngineContext context) => false;


        /// <summary>
        /// TaskData is cast with as, so a value other than an IDevice reaches the accessor as null.
        /// </summary>
        private object ReadDatatInBackground(IBackgroundTaskUpdate backgroundTaskUpdate) => _deviceAccessorService.ReadDataFromUsbDevice(backgroundTaskUpdate.TaskData as IDevice);
    }
}
