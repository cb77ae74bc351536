/*
 * Defines byte-sized result codes for WACP frame processing, with SUCCESS first so its value is 0,
 * followed by the error codes 1 to 4.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
  public enum WACPProcessingStatus : byte
  {
    E_WACP_PROC_STATUS_SUCCESS,
    E_WACP_PROC_STATUS_ERR_GENERIC,
    E_WACP_PROC_STATUS_ERR_UNSUPPORTED_CID,
    E_WACP_PROC_STATUS_ERR_INTERNAL_TIMEOUT,
    E_WACP_PROC_STATUS_ERR_FRAME_FORMAT
  }
}
