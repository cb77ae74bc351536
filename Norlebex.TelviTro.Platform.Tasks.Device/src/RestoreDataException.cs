/*
 * Exception that reports why device data could not be restored, with a Failure code and optional
 * Details text.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public class RestoreDataException : DeviceException
    {
        public enum Failure
        {
            DeviceDataCannotBeRestored_USB_Generic,
            DeviceDataCannotBeRestored_USB_NoCaptureDataGiven,
            DeviceDataCannotBeRestored_USB_NoMatchingDeviceIDCanBeFound,
            DeviceDataCannotBeRestored_USB_DeviceRebootFailedAtTheEnd,
            DeviceDataCannotBeRestored_USB_NoMatchingDatabaseConfigurationCouldBeFoundForThisDevice,
            DeviceDataCannotBeRestored_USB_InvalidDeviceGivenForConfigurationRetrieval,
            DeviceDataCannotBeRestored_USB_ErrorWhileCreatingMemoryStreamForADatabaseConfiguration,
            DeviceDataCannotBeRestored_USB_AtLeastOneParameterWasNotWrittenSuccessfully,

            /// <summary>
            /// Implicit values continue after the eight USB members, so DataInvalid is 8,
            /// DataTypeMismatch 9 and IntegrityError 10. The four short aliases reuse existing
            /// values, for example RebootFailed is 3, so a switch cannot have case labels for both
            /// an alias and its original.
            /// </summary>
            DataInvalid,
            DataTypeMismatch,
            IntegrityError,
            RebootFailed = DeviceDataCannotBeRestored_USB_DeviceRebootFailedAtTheEnd,
            BinaryDataMissing = DeviceDataCannotBeRestored_USB_NoCaptureDataGiven,
            DeviceMissing = DeviceDataCannotBeRestored_USB_NoMatchingDeviceIDCanBeFound,
            WriteFailed = DeviceDataCannotBeRestored_USB_AtLeastOneParameterWasNotWrittenSuccessfully,
        }

        private readonly Failure _reason;
        private string _details;
        public RestoreDataException(Failure reason)
        {
            _reason = reason;
        }

        /// <summary>
        /// msg is stored only in Details, and the base Exception message is not set from it; with
        /// the other constructor Details stays null.
        /// </summary>
        public RestoreDataException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
