namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Set Flash Address Request sets the flash address for writing and erasing.<br/>
  /// The action responds with a Set Flash Address Confirmation.
  /// </summary>
  public class SetFlashAddrReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address = 3,
    }

    private enum FieldSize : short
    {
      Address = 4,
    }

    /// <summary>Initializes a new instance of the <see cref="SetFlashAddrReq"/> class.</summary>
    public SetFlashAddrReq() : base()
    {
      Command = ControlCommand.SetFlashAddrReq;
      // 1 command byte + 4 address bytes = 5.
      Length = 5;
    }

    /// <summary>Initializes a new instance of the <see cref="SetFlashAddrReq"/> class. / overload needed due to default ctor...</summary>
    public SetFlashAddrReq(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Address to set as flash address
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }
  }
}
