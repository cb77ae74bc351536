namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Connect Request sets up a connection between the DeviceUpdate and the device.<br/>
  /// The action responds with a Connect Confirmation.
  /// </summary>
  public class ConnectReq : WFUPacket
  {
    private enum FieldOffset : short
    {
      MasterUniqueId = 3,
      DeviceUniqueId = 7,
      RssiThreshold  = 11
    }

    private enum FieldSize : short
    {
      MasterUniqueId = 4,
      DeviceUniqueId = 4,
      RssiThreshold  = 1
    }

    public ConnectReq() : base()
    {
      Command = ControlCommand.ConnectReq;
      // Payload is 4 + 4 + 1 = 9 bytes, plus the command byte, giving 10.
      Length = 10;
    }

    public uint MasterUniqueId
    {
      set { SetInt32U((int)FieldOffset.MasterUniqueId, value); }
      get { return GetInt32U((int)FieldOffset.MasterUniqueId); }
    }

    public uint DeviceUniqueId
    {
      set { SetInt32U((int)FieldOffset.DeviceUniqueId, value); }
      get { return GetInt32U((int)FieldOffset.DeviceUniqueId); }
    }

    public byte RssiThreshold
    {
      set { SetInt8U((int)FieldOffset.RssiThreshold, value); }
      get { return GetInt8U((int)FieldOffset.RssiThreshold); }
    }
  }
}
