namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Status Information Request requests the status and version information of the device.<br/>
  /// The action responds with a Status Information Confirmation.
  /// </summary>
  public class StatusInfoReq : WFUPacket
  {
    public StatusInfoReq() : base()
    {
      Command = ControlCommand.StatusInfoReq;
      // No payload. The length counts only the command byte.
      Length = 1;
    }
  }
}
