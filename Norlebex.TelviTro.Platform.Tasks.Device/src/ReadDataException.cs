/*
 * Reports why reading data from a device failed, as a DeviceException subtype. The one constructor
 * fixes Reason, and catchers branch on it.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Carries only Reason. DmRelayNotDetected also appears in DetectDeviceException,
    /// InstallFirmwareException and WriteDataException as separate enum types, so each type must be
    /// matched on its own.
    /// </summary>
    public class ReadDataException : DeviceException
    {
        public enum Failure
        {
            /// <summary>
            /// DeviceCanNotBeRead is 0 and so also default(Failure). Values rise by one up to
            /// ReadUserNameNotPossible at 18, with DmRelayNotDetected at 16.
            /// </summary>
            DeviceCanNotBeRead,
            ReadingFailed,
            IncompatibleParameterVersion,
            IncompatibleDeviceType,
            IncompatibleFirmwareVersion,
            DeviceCanNotBeRead_cant_retrieve_device_on_usb_with_matching_ID,
            DeviceCanNotBeRead_cant_retrieve_device_on_usb_in_bootloadermode,
            DeviceCanNotBeRead_unknown_device_type,
            DeviceCanNotBeRead_no_protected_data_available,
            DeviceCanNotBeRead_missing_serial_number,
            DeviceCanNotBeRead_missing_hardware_version,
            DeviceCanNotBeRead_unsupportedProduct,
            DeviceCanNotBeRead_parameters_mismatch,
            DeviceCanNotBeRead_wfu_monitoring_failed,
            DeviceCanNotBeRead_wacp_monitoring_failed,
            DeviceCanNotBeRead_link_with_relay_failed,
            DmRelayNotDetected,
            WriteUserNameNotPossible,
            ReadUserNameNotPossible,

            /// <summary>
            /// The upper-case and DM members continue the numbering, from 19 for DEVICEISSUE to 25
            /// for ReadDMReceiverExInfoData.
            /// </summary>
            DEVICEISSUE,
            RELAYISSUE,
            DownloadModeError,
            NotSupported,
            ReadDMDataProcessError,
            ReadDMReceiverData,
            ReadDMReceiverExInfoData,
            /// <summary>
            /// RELAYMISSING is 16, the same value as DmRelayNotDetected, so the two names cannot be
            /// told apart at run time. An implicit member appended after it would take 17 and clash
            /// with WriteUserNameNotPossible.
            /// </summary>
            RELAYMISSING = DmRelayNotDetected,
        }

        private readonly Failure _reason;
        public ReadDataException(Failure reason)
        {
            _reason = reason;
        }

        public Failure Reason { get { return _reason; } }
    }
}
