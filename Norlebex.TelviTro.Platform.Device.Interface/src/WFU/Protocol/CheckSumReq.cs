namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System.Linq;

  /// <summary>
  /// The Check Sum is sent to check the checksum of a memory block.<br/>
  /// The action responds with a Check Sum Confirmation.
  /// </summary>
  public class CheckSumReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address     = 3,
      CheckLength = 7,
      /// <summary>
      /// 7 + 4 = 11, the first byte after CheckLength.
      /// </summary>
      CheckSum    = 11
    }

    private enum FieldSize : short
    {
      Address     = 4,
      CheckLength = 4,
      Checksum    = 4
    }

    /// <summary>Initializes a new instance of the <see cref="CheckSumReq"/> class.</summary>
    public CheckSumReq() : base()
    {
      // Length 13 covers the command byte plus 4 + 4 + 4 payload bytes: 1 + 12 = 13.
      Command = ControlCommand.ChkSumReq;
      Length = 13;
    }

    /// <summary>Initializes a new instance of the <see cref="CheckSumReq"/> class. / overload needed due to default ctor...</summary>
    public CheckSumReq(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Start address from where to calculate checksum
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length over which to calculate checksum
    /// </summary>
    public uint CheckLength
    {
      get { return GetInt32U((int)FieldOffset.CheckLength); }
      set { SetInt32U((int)FieldOffset.CheckLength, value); }
    }

    /// <summary>
    /// Checksum value
    /// </summary>
    public uint CheckSum
    {
      get { return GetInt32U((int)FieldOffset.CheckSum); }
      set { SetInt32U((int)FieldOffset.CheckSum, value); }
    }
  }
}
