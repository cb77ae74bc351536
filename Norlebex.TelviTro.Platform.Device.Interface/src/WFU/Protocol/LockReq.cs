namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Lock Request sets the device action in the locked state.<br/>
  /// The action responds with a Lock Confirmation.
  /// </summary>
  public class LockReq : WFUPacket
  {
    public LockReq() : base()
    {
      Command = ControlCommand.Lockreq;
      // The packet consists of the command byte alone.
      Length = 1;
    }
  }
}
