/*
 * Reports a failed device reboot. Reason and the optional Details are set once in a constructor
 * and read back by the catcher.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Reason and Details are both readonly. Details is null with the one-argument constructor and
    /// never reaches Exception.Message.
    /// </summary>
    public class RebootDeviceException : DeviceException
    {
        public enum Failure
        {
            DeviceDataCannotBeRebooted_USB_MonitoringThreadIsNotExistingAnymore,
            DeviceDataCannotBeRebooted_USB_DeviceInstanceNotExistingAnymore,
            DeviceDataCannotBeRebooted_USB_DeviceDBCommitFailed,
            DeviceDataCannotBeRebooted_USB_MaximumNbOfAttemptsReached,

            /// <summary>
            /// The two path-free members are 4 and 5, after the four USB members, which take 0 to
            /// 3.
            /// </summary>
            ConnectFailedInSelectedMode,
            ReDetectionFailed,
            /// <summary>
            /// CommitActionFailed reuses 2, and MonitoringUnavailable reuses 0, which is also
            /// default(Failure). Both aliases test equal to their USB originals.
            /// </summary>
            CommitActionFailed = DeviceDataCannotBeRebooted_USB_DeviceDBCommitFailed,
            MonitoringUnavailable = DeviceDataCannotBeRebooted_USB_MonitoringThreadIsNotExistingAnymore,
        }

        private readonly Failure _reason;
        private readonly string _details;
        public RebootDeviceException(Failure reason)
        {
            _reason = reason;
        }

        public RebootDeviceException(Failure reason, string details)
        {
            _reason = reason;
            _details = details;
        }

        public Failure Reason { get { return _reason; } }

        public string Details { get { return _details; } }
    }
}
