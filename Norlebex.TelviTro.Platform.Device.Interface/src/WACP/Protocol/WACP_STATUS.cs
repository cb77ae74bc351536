namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
  /// <summary>
  /// Processing status of a received WACP page, as WACPRelay records it: the success and generic
  /// error codes of WACPProcessingStatus.
  /// </summary>
  public enum WACP_STATUS : byte
  {
    WACP_SUCCESSFUL = WACPProcessingStatus.E_WACP_PROC_STATUS_SUCCESS,
    WACP_ERROR = WACPProcessingStatus.E_WACP_PROC_STATUS_ERR_GENERIC
  }
}
