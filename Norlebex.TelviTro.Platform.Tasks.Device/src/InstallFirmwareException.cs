/*
 * Describes a firmware installation failure as a DeviceException subtype. The single constructor
 * stores the Failure, and the catcher reads it back through Reason to tell which step or condition
 * stopped the install.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Carries only Reason. Most member names read as stage, then path (DM or USB), then cause. The
    /// last three members name no stage or path.
    /// </summary>
    public class InstallFirmwareException : DeviceException
    {
        /// <summary>
        /// Values are implicit and follow member order. Inserting or reordering members changes the
        /// numbers of those after them wherever the values are stored or cast.
        /// </summary>
        public enum Failure
        {
            /// <summary>
            /// This first member is 0, which is also default(Failure). Counting on from here,
            /// BatteryTooLow is 28 and DmRelayNotDetected is 29.
            /// </summary>
            DeviceCannotBeProgrammed_DM_WACPRelayNoMoreValid,
            DeviceCannotBeProgrammed_DM_WFURelayNoMoreValid,
            DeviceCannotBeProgrammed_DM_IndicatedFirmwareIsEmpty,
            DeviceCannotBeProgrammed_DM_CouldntCheckReceiverForBatteryLevelCheck,
            DeviceCannotBeProgrammed_USB_DeviceIsNotInBootloaderModeAsExpected,
            DeviceCannotBeProgrammed_USB_NoMoreValidDeviceDetected,
            DeviceCannotBeProgrammed_USB_IndicatedFirmwareIsEmpty,
            DeviceCannotBeProgrammed_USB_UnsupportedProduct,
            FirmwarePreparationError_DM_CouldntFindAValidFirmwareImageMatchingFwAndRomInDatabase,
            FirmwarePreparationError_DM_CouldntPerformARebootAndSwitchInWFUMode,
            FirmwarePreparationError_DM_CouldntStartAWFURelayLinkWithServiceInspiro,
            FirmwarePreparationError_DM_CouldntStartAWACPRelayLinkWithServiceInspiro,
            FirmwarePreparationError_USB_CouldntFindAValidFirmwareImageMatchingFwAndRomInDatabase,
            FirmwarePreparationError_USB_CouldntCaptureDataPriorToFWUpgrade,
            FirmwarePreparationError_USB_CouldntRebootDeviceInBootloaderModePriorToFWUpgrade,
            FirmwareProgrammingError_DM_CantFixPMLClockOnReceiver,
            FirmwareProgrammingError_DM_FirmwareFlashUpgradeFailed,
            FirmwareProgrammingError_DM_CantReDetectReceiverInWFUAfterFirmwareFlashUpgrade,
            FirmwareProgrammingError_DM_CantStopWFURelay,
            FirmwareProgrammingError_USB_FirmwareFlashUpgradeFailed,
            FirmwareProgrammingError_USB_CantEraseLogsFromFlash,
            FirmwareProgrammingError_USB_CantEraseDatabaseParamsFromFlash,
            FirmwareProgrammingError_USB_CantRebootDeviceAfterAllFlashEraseWriteSteps,
            FirmwareProgrammingError_USB_CantPerformOptionalRebootToMakeSureSerialNumberIsStored,
            FirmwareProgrammingError_USB_CantRebootDeviceAfterAllFlashEraseWriteStepsAndRestore,
            FirmwareRestoreError_USB_CouldntRestoreDataAfterFirmwareFlash,
            FirmwareRestoreError_USB_CouldntRestoreDisplayedSerialNumberAfterFirmwareFlash,
            AuxiliaryFirmwareError,
            BatteryTooLow,
            DmRelayNotDetected,

            /// <summary>
            /// The members that name no stage or path continue the numbering, from 30 for
            /// DeviceDisconnected to 40 for UpgradeFirmwareFailed.
            /// </summary>
            DeviceDisconnected,
            DeviceHasNotSupportedControlMedia,
            DeviceIsNotUpdatable,
            MissingData,
            NotInitialized,
            ParameterError,
            RebootNotFinished,
            RelayWFUNotInitialized,
            StartInfo,
            TaskCancelled,
            UpgradeFirmwareFailed,
            /// <summary>
            /// Each alias shares the number of an earlier member: BatteryLevel is 28,
            /// FixPMLClockFailed 15, RelayWFUFailedToStop 18, RelayWACPFailedToStart 11 and
            /// RelayWFUFailedToStart 10. A test for one name also matches the other, and
            /// Enum.ToString on such a value is not guaranteed to return a particular one of the
            /// two names.
            /// </summary>
            BatteryLevel = BatteryTooLow,
            FixPMLClockFailed = FirmwareProgrammingError_DM_CantFixPMLClockOnReceiver,
            RelayWFUFailedToStop = FirmwareProgrammingError_DM_CantStopWFURelay,
            RelayWACPFailedToStart = FirmwarePreparationError_DM_CouldntStartAWACPRelayLinkWithServiceInspiro,
            /// <summary>
            /// Because this alias is 10, an implicit member appended after it would take 11 and
            /// collide with
            /// FirmwarePreparationError_DM_CouldntStartAWACPRelayLinkWithServiceInspiro. A member
            /// added here needs an explicit value to stay distinct.
            /// </summary>
            RelayWFUFailedToStart = FirmwarePreparationError_DM_CouldntStartAWFURelayLinkWithServiceInspiro,
        }

        /// <summary>
        /// This field is readonly and only the constructor sets it, so a thrown instance keeps the
        /// same reason wherever it is caught or rethrown.
        /// </summary>
        private readonly Failure _reason;
        public InstallFirmwareException(Failure reason)
        {
            _reason = reason;
        }

        public Failure Reason { get { return _reason; } }
    }
}
