/*
 * Declares detection of a single IDevice, given a workflow context, a cancel predicate and a
 * parameterless callback.
 */
using System;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public interface IDetectDmDeviceService
    {
        IDevice DetectDevice(IWorkflowStateMachineContext context, Func<bool> cancelRequested, Action relayDetectedCallback);
    }
}
