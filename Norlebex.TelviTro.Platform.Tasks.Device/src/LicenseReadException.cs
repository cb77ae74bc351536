/*
 * Signals that a license number could not be read from a device, with the member name showing the
 * USB or DM path. The catcher switches on Reason and may log Details.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Reason is fixed at construction. msg is kept only in Details, never in Exception.Message,
    /// and Details stays null with the one-argument constructor.
    /// </summary>
    public class LicenseReadException : DeviceException
    {
        public enum Failure
        {
            RogerLicenseNbCouldntBeRead_USB_Generic,
            RogerLicenseNbCouldntBeRead_USB_NoTxDevice,
            RogerLicenseNbCouldntBeRead_USB_NoCorrectTxDevice,
            RogerLicenseNbCouldntBeRead_USB_NoTXAnswer,
            RogerLicenseNbCouldntBeRead_DM_NoAnswerFromReceiver,
            RogerLicenseNbCouldntBeRead_DM_NoAnswerFromRelayDevice,
            RogerLicenseNbCouldntBeRead_DM_InternalError,

            DmCommFailed,
            LicenseNotReadable,
            RelayCommunicationFailed,
            /// <summary>
            /// NoResponse is 3, and DeviceIncompatible is 2, the value of
            /// RogerLicenseNbCouldntBeRead_USB_NoCorrectTxDevice, so a check for either name of a
            /// pair matches both. The path-free members above take 7 to 9.
            /// </summary>
            NoResponse = RogerLicenseNbCouldntBeRead_USB_NoTXAnswer,
            DeviceIncompatible = RogerLicenseNbCouldntBeRead_USB_NoCorrectTxDevice,
        }

        private readonly Failure _reason;
        /// <summary>
        /// This field is not readonly, yet only the second constructor assigns it, so it stays null
        /// after the first constructor.
        /// </summary>
        private string _details;
        public LicenseReadException(Failure reason)
        {
            _reason = reason;
        }
        public LicenseReadException(Failure reason, string msg)
        {
            _reason = reason;
            _details = msg;
        }

        public Failure Reason { get { return _reason; } }
        public string Details { get { return _details; } }
    }
}
