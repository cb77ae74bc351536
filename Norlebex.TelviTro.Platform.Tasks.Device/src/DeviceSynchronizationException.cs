/*
 * Reports a failed device synchronization as a DeviceException subtype. The thrower chooses a
 * constructor depending on whether it has extra text, and the catcher switches on Reason and may
 * read Details.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Reason is fixed at construction. Text passed as msg is kept only in Details and never
    /// reaches Exception.Message. Details stays null with the one-argument constructor.
    /// </summary>
    public class DeviceSynchronizationException : DeviceException
    {
        public enum Failure
        {
            /// <summary>
            /// Implicit values start at 0 here and rise in order, so
            /// RogerSyncFailed_USB_RebootFailedAfterSuccessfulNetworkIDWriting is 10 and
            /// TooManyDevices is 16.
            /// </summary>
            RogerSyncFailed_USB_Generic,
            RogerSyncFailed_USB_NoTxDevice,
            RogerSyncFailed_USB_NoCorrectTxDevice,
            RogerSyncFailed_USB_NoTXAnswer,
            RogerSyncFailed_USB_IncompatibleDevice,
            RogerSyncFailed_USB_NotPossibleNow,
            RogerSyncFailed_USB_NoDeviceFound,
            RogerSyncFailed_USB_ResultNeedsMorePolling,
            RogerSyncFailed_USB_DeviceHasNotIsWirelessModeStarted,
            RogerSyncFailed_USB_NewNetworkIDWritingFailed,
            RogerSyncFailed_USB_RebootFailedAfterSuccessfulNetworkIDWriting,

            CommandExcecutionFailed,
            NewNetworkIdIgnored,
            NewNetworkIdRefused,
            OperationFailed,
            SyncTimeoutExpired,
            TooManyDevices,
            /// <summary>
            /// These aliases reuse existing values: NoResponse is 3, DeviceIncompatible 4 and
            /// NoDeviceFound 6. An implicit member appended after them would take 7 and collide
            /// with RogerSyncFailed_USB_ResultNeedsMorePolling, and Enum.ToString on a shared value
            /// is not guaranteed to return either name.
            /// </summary>
            NoResponse = RogerSyncFailed_USB_NoTXAnswer,
            DeviceIncompatible = RogerSyncFailed_USB_IncompatibleDevice,
            NoDeviceFound = RogerSyncFailed_USB_NoDeviceFound,
        }

        private readonly Failure _reason;
        /// <summary>
        /// This field is not readonly, but only the two-argument constructor assigns it and no
        /// member here changes it afterwards.
        /// </summary>
        private string _details;
        public DeviceSynchronizationException(Failure reason)
        {
            _reason = reason;
        }

        public DeviceSynchronizationException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
