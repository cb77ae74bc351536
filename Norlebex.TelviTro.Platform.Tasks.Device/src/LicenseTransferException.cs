/*
 * Signals a failed license transfer to a device. The thrower supplies a Failure and optional text,
 * and the catcher reads Reason and Details.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Reason is fixed at construction. msg is kept as Details and not passed to the base, so
    /// Exception.Message keeps its default text. Every member names the USB path.
    /// </summary>
    public class LicenseTransferException : DeviceException
    {
        public enum Failure
        {
            /// <summary>
            /// Numbering starts here at 0 and runs to 8 for InternalTimeOut. The path-free members
            /// then take 9, for LicenseTransferOperationFailed, up to 14, for
            /// TooManyRogerBandwidth.
            /// </summary>
            RogerLicenseCouldntBeTransferred_USB_Generic,
            RogerLicenseCouldntBeTransferred_USB_NoTxDevice,
            RogerLicenseCouldntBeTransferred_USB_NoCorrectTxDevice,
            RogerLicenseCouldntBeTransferred_USB_NoTXAnswer,
            RogerLicenseCouldntBeTransferred_USB_NoHI,
            RogerLicenseCouldntBeTransferred_USB_NoLicense,
            RogerLicenseCouldntBeTransferred_USB_BadStatus,
            RogerLicenseCouldntBeTransferred_USB_NotPossibleNow,
            RogerLicenseCouldntBeTransferred_USB_InternalTimeOut,

            LicenseTransferOperationFailed,
            NoReceiverDeviceFound,
            NotEnoughRogerBandwidth,
            PressButtonNotCompleted,
            TooManyDevicesFound,
            TooManyRogerBandwidth,
            /// <summary>
            /// DeviceIncompatible reuses 2, the NoCorrectTxDevice value. An implicit member
            /// appended after it would take 3 and collide with
            /// RogerLicenseCouldntBeTransferred_USB_NoTXAnswer.
            /// </summary>
            DeviceIncompatible = RogerLicenseCouldntBeTransferred_USB_NoCorrectTxDevice,
        }

        private readonly Failure _reason;
        /// <summary>
        /// Only the two-argument constructor assigns this field, and it is null otherwise. It is
        /// not readonly, but no member here changes it later.
        /// </summary>
        private string _details;
        public LicenseTransferException(Failure reason)
        {
            _reason = reason;
        }
        public LicenseTransferException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
