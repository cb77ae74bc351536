/*
 * Defines the failure codes for four Roger licence operations (read, sync, transfer and removal)
 * and the interface that runs them. Each method returns a bool and writes its reason code through
 * a ref parameter, and most also write a status byte. In every enum the prefixed members come
 * first and are numbered from zero. The plain members carry on from there, and the aliases reuse
 * the prefixed values, so the order of members fixes every number.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Each enum lists the reasons for failure of one licence operation, returned through ref.
    /// </summary>
    public enum LicenseReadFailure
    {
        LicenseReadFailure_NoTXAnswer, 
        LicenseReadFailure_OperationFailed,

        /// <summary>
        /// NoFailure is 2 here, after the two prefixed codes. The zero value of this enum is
        /// therefore the no-answer reason, not success.
        /// </summary>
        NoFailure,
        LicenseCommunicationFailure,
        /// <summary>
        /// Aliases share a value with a prefixed code, so ToString may give either name, and a
        /// switch cannot have a case for both.
        /// </summary>
        NoResponse = LicenseReadFailure_NoTXAnswer,
        LicenseReadFailed = LicenseReadFailure_OperationFailed
    }

    public enum LicenseSyncFailure
    {
        LicenseSyncFailure_NoTXAnswer, 
        LicenseSyncFailure_NoTXDevice, 
        LicenseSyncFailure_NoCorrectTXDevice, 
        LicenseSyncFailure_DevicesAreIncompatible, 
        LicenseSyncFailure_OperationNotPossible, 
        LicenseSyncFailure_NoDeviceFound, 
        LicenseSyncFailure_ReachedInternalTimeout,

        /// <summary>
        /// NoFailure is 7, since seven prefixed codes take 0 to 6. Adding a prefixed code above
        /// would renumber it and every plain member after it.
        /// </summary>
        NoFailure,
        CandidateDetected,
        NoCandidateSelected,
        PressButtonNotCompleted,
        TooManyDeviceFound,
        OtherError,
        Unknown,
        NoResponse = LicenseSyncFailure_NoTXAnswer,
        NoDeviceFound = LicenseSyncFailure_NoDeviceFound,
        AccessoryNotSupported = LicenseSyncFailure_DevicesAreIncompatible,
        TimeoutOccured = LicenseSyncFailure_ReachedInternalTimeout,
        /// <summary>
        /// Timeout and TimeoutOccured are both 6, the internal-timeout value.
        /// </summary>
        Timeout = LicenseSyncFailure_ReachedInternalTimeout
    }
    
    public enum LicenseTransferFailure
    {
        LicenseTransferFailure_NoTXAnswer,
        LicenseTransferFailure_NoTXDevice,
        LicenseTransferFailure_NoCorrectTXDevice,
        LicenseTransferFailure_FailedNoHI,
        LicenseTransferFailure_FailedNoLicense,
        LicenseTransferFailure_FailedBadStatus,
        LicenseTransferFailure_FailedNotPossibleAtThatMoment,
        LicenseTransferFailure_FailedInternalTimeout,

        /// <summary>
        /// NoFailure is 8 here, and Unknown ends the run at 15.
        /// </summary>
        NoFailure,
        TransferNotPossibleStalled,
        NoReceiverDeviceFound,
        TooManyDevicesFound,
        PressButtonNotCompleted,
        NotEnoughRogerBandwidth,
        TooManyRogerBandwidth,
        Unknown,
        TransferNotPossibleAtTheMoment = LicenseTransferFailure_FailedNotPossibleAtThatMoment,
        TransferNotPossibleNoHearingAid = LicenseTransferFailure_FailedNoHI,
        TransferNotPossibleNoLicense = LicenseTransferFailure_FailedNoLicense,
        TransferNotPossibleTimeout = LicenseTransferFailure_FailedInternalTimeout
    }

    public enum LicenseRemovalFailure
    {
        LicenseRemovalFailure_NoTXAnswer,
        LicenseRemovalFailure_OperationFailed,
        LicenseRemovalFailure_NotPossibleAtMoment,
        LicenseRemovalFailure_Mismatch,

        /// <summary>
        /// NoFailure is 4, after the four prefixed removal codes.
        /// </summary>
        NoFailure,
        NoHearingAidConnected,
        NoLicense,
        LicenseCommunicationFailure,
        NoResponse = LicenseRemovalFailure_NoTXAnswer,
        GenericError = LicenseRemovalFailure_OperationFailed,
        CommandNotAllowed = LicenseRemovalFailure_NotPossibleAtMoment,
        LicensesInconsistency = LicenseRemovalFailure_Mismatch
    }

    /// <summary>
    /// The bool result tells whether the call succeeded. The reason ref is only meaningful when it
    /// is false.
    /// </summary>
    public interface IRogerLicenseMngClass
    {
        bool RemoveRogerLicense(byte nbOfLicenses, ref byte status, ref LicenseRemovalFailure reasonOfFailure);
        /// <summary>
        /// The count comes back through nNbOfTransferrableLicense. This is the only method here
        /// with no status byte.
        /// </summary>
        bool GetTransferrableRogerLicense(ref byte nNbOfTransferrableLicense, ref LicenseReadFailure reasonOfFailure);
        bool TransferRogerLicense(ref byte status, ref LicenseTransferFailure reasonOfFailure);
        /// <summary>
        /// productName is filled by reference; networkId selects the network to sync with.
        /// </summary>
        bool LaunchASync(ref byte status, ref LicenseSyncFailure reasonOfFailure, ref String productName, UInt32 networkId);
    }
}
