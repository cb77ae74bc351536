namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Write Confrimation is sent in response to receiving an Write Request.
  /// </summary>
  public class WriteCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      Status      = 3,
      Result      = 4,
      Address     = 5,
      WriteLength = 9,
      /// <summary>
      /// WriteLength is one byte at 9, so the 2-byte checksum occupies offsets 10 and 11.
      /// </summary>
      Checksum    = 10
    }

    private enum FieldSize : short
    {
      Status      = 1,
      Result      = 1,
      Address     = 4,
      WriteLength = 1,
      Checksum    = 2
    }

    /// <summary>Initializes a new instance of the <see cref="WriteCfm"/> class.</summary>
    public WriteCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastWriteReq
    {
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }

    /// <summary>
    /// Address the data was written to
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of the written data in bytes
    /// </summary>
    public byte WriteLength
    {
      get { return GetInt8U((int)FieldOffset.WriteLength); }
      set { SetInt8U((int)FieldOffset.WriteLength, value); }
    }

    /// <summary>
    /// Checksum of the written data
    /// </summary>
    public ushort Checksum
    {
      get { return GetInt16U((int)FieldOffset.Checksum); }
      set { SetInt16U((int)FieldOffset.Checksum, value); }
    }


    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Only the command byte is checked, so a bad Checksum or Result is not caught here.
        return base.IsValid && (Command == ControlCommand.WriteCfm);
      }
    }
  }
}
