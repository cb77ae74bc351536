/*
 * Detects USB devices by polling the device accessor in a background task. DetectDevices runs one
 * polling task and returns its list. DetectDevicesAsync repeats polling rounds until cancellation.
 * For each device it has not seen before in that call, it reads the device's data in a second
 * background task and raises DeviceDetected with the device and its data. Both methods share
 * DetectInBackgrond, which receives the cancel delegate as its task data.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Collections;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;
using System;
using System.Collections.Generic;
using System.Threading;


namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public class DetectUsbDeviceService : IDetectUsbDeviceService
    {
        private readonly IDeviceAccessorService _deviceAccessorService;
        private readonly ILogService _logService;

        /// <summary>
        /// Raised from DetectDevicesAsync once for each newly seen device, after that device's data
        /// has been read.
        /// </summary>
        public event EventHandler<EventArgs<IProgrammableDevice>> DeviceDetected;

        public DetectUsbDeviceService(IDeviceAccessorService deviceAccessorService,
                                        [LogServiceName(typeof(DetectUsbDeviceService))] ILogService logService)
        {
            _deviceAccessorService = Guard.ArgumentNotNull(deviceAccessorService, nameof(deviceAccessorService));
            _logService = Guard.ArgumentNotNull(logService, nameof(logService));
        }

        public IList<IDevice> DetectDevices(
            IWorkflowStateMachineContext context, 
            Func<bool> cancelRequested)
        {
            return context.PerformTaskInBackground("UsbDetect", DetectInBackgrond, cancelRequested)
                .EndTask<IList<IDevice>>();
        }

        public void DetectDevicesAsync(IWorkflowStateMachineContext context, Func<bool> cancelRequest)
        {
            // Devices already reported during this call, matched by Id and Type. Entries are never
            // removed, so a device that is unplugged and plugged back in is not reported again
            // within the same call.
            IList<IDevice> listOfAlreadyDetectedDevice = new List<IDevice>();
            while (cancelRequest() == false)
            {
                var detectedDevices = context.PerformTaskInBackground("UsbDetect-Wizard", DetectInBackgrond, cancelRequest)
                                                   .EndTask<IList<IDevice>>();

                foreach (var dev in detectedDevices)
                {
                    if (!IsDeviceAlreadyListed(listOfAlreadyDetectedDevice, dev))
                    {
                        try
                        {
                            // read the data
                            var devData = context.PerformTaskInBackground("ReadDeviceData", ReadDeviceDataInBackground, dev)
                                                   .EndTask<DeviceData>();

                            // The event is raised before the device is added to the list. If
                            // reading the data or a handler throws a SystemException, the device
                            // stays unlisted and is read again in the next round.
                            DeviceDetected(this, new EventArgs<IProgrammableDevice>(new ProgrammableDevice
                            {
                                Device = dev,
                                DeviceData = devData
                            }));

                            AddDeviceInList(listOfAlreadyDetectedDevice, dev);
                            _logService.InfoFormat("... detected new device. Model='{0}', UID={1}",
                                                    dev.ProductName, dev.Id);
                        }
                        catch(SystemException e)
                        {
                            _logService.InfoFormat("... an exception occured while trying to read device data. This may be normal, if you unplugged the device while data was fetch from this last. Exception message='{0}'", e.Message);
                        }
                    }
                } 
                _logService.InfoFormat("... detected {0} USB device(s). in total", detectedDevices.Count);
            }
        }

        /// <summary>
        /// A linear search; two devices count as the same only when both Id and Type match.
        /// </summary>
        private bool IsDeviceAlreadyListed(IList<IDevice> gList, IDevice devToInspect)
        {
            foreach(IDevice dev in gList)
            {
                if(dev.Id == devToInspect.Id && dev.Type == devToInspect.Type)
                {
                    return true;
                }
            }
            return false;
        }

        private bool AddDeviceInList(IList<IDevice> gList, IDevice devToAdd)
        {
            gList.Add(devToAdd);
            return true;
        }

        /// <summary>
        /// TaskData is cast with as, so anything other than an IDevice reaches
        /// ReadDataFromUsbDevice as null.
        /// </summary>
        private object ReadDeviceDataInBackground(IBackgroundTaskUpdate arg)
                => _deviceAccessorService.ReadDataFromUsbDevice(arg.TaskData as IDevice);

        private object DetectInBackgrond(IBackgroundTaskUpdate arg)
        {
            var cancelRequest = (Func<bool>)arg.TaskData;

            IList<IDevice> devices = null;

            uint nbTry = 0;
            // DetectUsbDevice is called at least once, then again every 50 ms while it returns
            // nothing and cancellation is not requested. On cancellation the last result, null or
            // empty, is returned.
            do
            {
                nbTry++;
                devices = _deviceAccessorService.DetectUsbDevice(updateFirmware: true);

                Thread.Sleep(50);

            } while (devices.IsNullOrEmpty() && cancelRequest() == false);

            return devices;
        }

    }
}
