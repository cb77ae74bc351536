namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Unlock Request sets the device action to the unlocked state.<br/>
  /// The action responds with a Unlock Confirmation.
  /// </summary>
  public class UnlockReq : WFUPacket
  {
    private enum FieldOffset : short
    {
      MagicNumber = 3
    }

    private enum FieldSize : short
    {
      MagicNumber = 4
    }

    /// <summary>Initializes a new instance of the <see cref="UnlockReq"/> class.</summary>
    public UnlockReq() : base()
    {
      Command = ControlCommand.Unlockreq;
      // 1 command byte + 4 bytes of MagicNumber = 5.
      Length = 5;
    }

    /// <summary>Initializes a new instance of the <see cref="UnlockReq"/> class. / overload needed due to default ctor...</summary>
    public UnlockReq(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Key value which needs to be set in the Unlock Request to unlock the device.
    /// </summary>
    public uint MagicNumber
    {
      get { return GetInt32U((int)FieldOffset.MagicNumber); }
      set { SetInt32U((int)FieldOffset.MagicNumber, value); }
    }
  }
}
