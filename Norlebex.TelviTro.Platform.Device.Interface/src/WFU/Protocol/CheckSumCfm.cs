namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System.Linq;

  /// <summary>
  /// The Check Sum Confirmation is sent in response to receiving an Check Sum Request.
  /// </summary>
  public class CheckSumCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      /// <summary>
      /// Offsets 0 to 2 hold the WFUPacket type, length and command bytes, so payload fields start
      /// at offset 3.
      /// </summary>
      Status      = 3,
      Result      = 4,
      Address     = 5,
      CheckLength = 9,
      /// <summary>
      /// Checksum sits at 13 because Address (4 bytes at 5) and CheckLength (4 bytes at 9) come
      /// before it: 9 + 4 = 13.
      /// </summary>
      CheckSum    = 13
    }

    private enum FieldSize : short
    {
      Status      = 1,
      Result      = 1,
      Address     = 4,
      CheckLength = 4,
      CheckSum    = 4
    }

    /// <summary>Initializes a new instance of the <see cref="CheckSumCfm"/> class.</summary>
    public CheckSumCfm(byte[] data) : base(data)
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
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastChecksumReq
    {
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }

    /// <summary>
    /// Checksum value calculated
    /// </summary>
    public uint CheckSum
    {
      get { return GetInt32U((int)FieldOffset.CheckSum); }
      set { SetInt32U((int)FieldOffset.CheckSum, value); }
    }

    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // The base check always passes, so this test of the command byte is what rejects other
        // confirmations decoded as this type.
        return base.IsValid && (Command == ControlCommand.ChkSumCfm);
      }
    }
  }
}
