/*
 * Finds a DM device by repeating a background detection task until one is found or cancellation is
 * requested. DetectDevice runs each attempt through the workflow context and waits for its result
 * with EndTask. DetectInBackgrond runs as that task: it asks the device accessor for a DM device
 * and gives it a callback that forwards a relay-detected notice to the GUI thread. TaskData
 * carries the context and that callback into the task, because the task receives only one object.
 */
using System;
using System.Windows.Threading;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public class DetectDmDeviceService : IDetectDmDeviceService
    {
        private readonly IDeviceAccessorService _deviceAccessorService;
        private readonly ILogService _logService;

        /// <summary>
        /// Holds what the background task needs, because PerformTaskInBackground passes a single
        /// task-data object to DetectInBackgrond.
        /// </summary>
        private class TaskData
        {
            public readonly IWorkflowStateMachineContext Context;
            public readonly Action RelayDetectedCallback;

            public TaskData(IWorkflowStateMachineContext context, Action relayDetectedCallback)
            {
                Context = context;
                RelayDetectedCallback = relayDetectedCallback;
            }
        }

        public DetectDmDeviceService(IDeviceAccessorService deviceAccessorService, 
                                      [LogServiceName(typeof(DetectDmDeviceService))] ILogService logService)
        {
            _deviceAccessorService = Guard.ArgumentNotNull(deviceAccessorService, nameof(deviceAccessorService));
            _logService = Guard.ArgumentNotNull(logService, nameof(logService));
        }

        public IDevice DetectDevice(IWorkflowStateMachineContext context, 
                                    Func<bool> cancelRequested, 
                                    Action relayDetectedCallback)
        {
            IDevice dmdevice;
            uint nbTraial = 0;
            // This is a do-while, so at least one attempt runs even if cancelRequested already
            // returns true. Cancellation is checked only after an attempt finishes, and if that
            // attempt found nothing the caller gets null.
            do
            {
                nbTraial++;
                _logService.InfoFormat("try detect DM device pool loop {0} ...", nbTraial);

                var usbDevices = context.PerformTaskInBackground("UsbDetect", DetectInBackgrond,
                   new TaskData(context, relayDetectedCallback))
                .EndTask<IDevice>();
                dmdevice = usbDevices;

                _logService.InfoFormat("... detected DM {0} device", dmdevice != null ? "one" : "no");
            } while (dmdevice == null && !cancelRequested());
            return dmdevice;
        }



        private object DetectInBackgrond(IBackgroundTaskUpdate arg)
        {
            var taskData = (TaskData)arg.TaskData;

            return _deviceAccessorService.DetectDmDevice(() =>
                {
                    taskData.Context.DispatchToGuiThread(() =>
                    {
                        taskData.RelayDetectedCallback();
                    });
                });
        }
    }
}
