/*
 * Declares USB detection in two forms: a blocking call that returns a list of IDevice, and a void
 * call with no return value. Alongside them, a DeviceDetected event carries one
 * IProgrammableDevice per raise.
 */
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public interface IDetectUsbDeviceService
    {
        IList<IDevice> DetectDevices(IWorkflowStateMachineContext context, Func<bool> cancelRequested);
        void DetectDevicesAsync(IWorkflowStateMachineContext context, Func<bool> cancelRequest);

        event EventHandler<EventArgs<IProgrammableDevice>> DeviceDetected;
    }
}
