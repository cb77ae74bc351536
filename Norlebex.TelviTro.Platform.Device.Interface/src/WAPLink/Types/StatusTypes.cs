using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types
{
  /// <summary>
  /// Status byte of StoreDataCfm.
  /// </summary>
  public enum StoreStatus : byte
  {
    NoError = 0x01,
  }

  /// <summary>
  /// Status byte of RelayReceiveCfm; only Success carries data.
  /// </summary>
  public enum RelayReceiveStatus : byte
  {
    Success = 0x02,
    NackReceived = 0x03,
    Timeout = 0x04,
  }

  /// <summary>
  /// Status byte of LicenseSyncCfm and LicenseSyncPollCfm when the sync did not succeed.
  /// Failure is the value kept when no reply was read.
  /// </summary>
  public enum LicenseSyncStatus : byte
  {
    UCDNotSupported = LicenseSyncCfm.StatusValues.LicenseSyncFailedDeviceIsIncompatible,
    NoCandidateDetected = LicenseSyncCfm.StatusValues.LicenseSyncFailedNoDeviceFound,
    CandidateDetected = 0x05,
    Failure = 0xFF,
  }

  /// <summary>
  /// Status byte of RemoveLicenseCfm when the removal did not succeed. RemovalFailed is the value
  /// kept when no reply was read.
  /// </summary>
  public enum RemoveLicenseStatus : byte
  {
    NoLicense = 0x03,
    NoHearingAidConnected = 0x04,
    RemovalFailed = 0xFF,
  }

  /// <summary>
  /// Status byte of RelayDetectionListCfm (0 is not a valid reply; 1: detection still running).
  /// </summary>
  public enum RelayDetectionStatus : byte
  {
    Done = 0x02,
  }

  /// <summary>
  /// Status byte of NewNetCfm.
  /// </summary>
  public enum NewNetworkCmdStatus : byte
  {
    Success = 0x01,
  }
}
