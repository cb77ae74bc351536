/*
 * Defines the state shared by the read-data stages. It holds the current device, write-only slots
 * for a failure reason and a relay flag, and a cancel-detection flag. It also holds the client
 * names, the workflow mode and the device data.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
    public interface IEngineContext : IWorkflowStateMachineContext<ReadDataWorkflowResult, EngineStage, UserAction>
    {
        IDevice Device { get; set; }
        /// <summary>
        /// Has a setter only, so stages can record the reason but cannot read it back through this
        /// interface.
        /// </summary>
        object FailureReason { set; }
        bool IsCancelDetectionRequested { get; }
        bool IsRelayDetected { set; }

        void UpdateDeviceData(IDevice device, DeviceData deviceData);

        string ClientFirstName { get; }
        string ClientName { get; }

        /// <summary>
        /// The last name comes before the first name in this call.
        /// </summary>
        void UpdateClientName(string clientName, string clientFirstName);

        ReadDataWorkflowMode Mode { get; }
        IDeviceDataInfo DeviceData { get; }
    }
}
