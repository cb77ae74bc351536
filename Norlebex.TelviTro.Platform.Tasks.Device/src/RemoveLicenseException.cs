/*
 * Reports a failed license removal. The thrower chooses a Failure and may attach text, and the
 * catcher branches on Reason.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Reason is fixed at construction. The optional msg is kept only in Details, which is null
    /// otherwise. Every member names the USB path.
    /// </summary>
    public class RemoveLicenseException : DeviceException
    {
        public enum Failure
        {
            /// <summary>
            /// The seven USB members take 0 to 6, and OperationFailed takes 7.
            /// </summary>
            RogerLicenseCouldntBeRemoved_USB_Generic,
            RogerLicenseCouldntBeRemoved_USB_NoTxDevice,
            RogerLicenseCouldntBeRemoved_USB_NoCorrectTxDevice,
            RogerLicenseCouldntBeRemoved_USB_NoTXAnswer,
            RogerLicenseCouldntBeRemoved_USB_RemovalFailedMismatch,
            RogerLicenseCouldntBeRemoved_USB_RemovalNotPossibleAtThatMoment,
            RogerLicenseCouldntBeRemoved_USB_DeviceRebootFailedAtTheEnd,

            OperationFailed,
            /// <summary>
            /// Each alias maps onto a USB member: NoResponse is 3, DeviceIncompatible 2,
            /// DeviceLicensesInconsistency 4, CommandNotAllowed 5 and RebootFailed 6. Generic (0)
            /// and NoTxDevice (1) have no second name, and an implicit member appended after
            /// RebootFailed would take 7 and clash with OperationFailed.
            /// </summary>
            NoResponse = RogerLicenseCouldntBeRemoved_USB_NoTXAnswer,
            DeviceIncompatible = RogerLicenseCouldntBeRemoved_USB_NoCorrectTxDevice,
            DeviceLicensesInconsistency = RogerLicenseCouldntBeRemoved_USB_RemovalFailedMismatch,
            CommandNotAllowed = RogerLicenseCouldntBeRemoved_USB_RemovalNotPossibleAtThatMoment,
            RebootFailed = RogerLicenseCouldntBeRemoved_USB_DeviceRebootFailedAtTheEnd,
        }

        private readonly Failure _reason;
        private string _details;
        public RemoveLicenseException(Failure reason)
        {
            _reason = reason;
        }
        public RemoveLicenseException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
