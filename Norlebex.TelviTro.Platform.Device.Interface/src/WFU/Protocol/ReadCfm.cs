namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System.Linq;

  /// <summary>
  /// The Read Confrimation is sent in response to receiving an Read Request.
  /// </summary>
  public class ReadCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      Status     = 3,
      Result     = 4,
      Address    = 5,
      ReadLength = 9,
      /// <summary>
      /// ReadLength takes a single byte at 9, so the data starts at 10. The declared field size is
      /// 22 bytes.
      /// </summary>
      ReadData   = 10
    }

    private enum FieldSize : short
    {
      Status     = 1,
      Result     = 1,
      Address    = 4,
      Readlength = 1,
      ReadData   = 22
    }

    /// <summary>Initializes a new instance of the <see cref="ReadCfm"/> class.</summary>
    public ReadCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Address the data was read from
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of the read data in bytes
    /// </summary>
    public byte Readlength
    {
      get { return GetInt8U((int)FieldOffset.ReadLength); }
      set { SetInt8U((int)FieldOffset.ReadLength, value); }
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastReadReq
    {
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }

    /// <summary>
    /// Data read from the device
    /// </summary>
    public byte[] ReadData
    {
      get 
      { 
        // The buffer is sized from the device's ReadLength byte. A length of 0 gives an empty
        // array.
        byte[] data = new byte[Readlength];
        GetBytes((int)FieldOffset.ReadData, data);
        return data;
      }

      // Writes the whole given array starting at offset 10. Readlength is not updated, so set it
      // separately.
      set { SetBytes((int)FieldOffset.ReadData, value); }
    }

    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Command check only. Fields past the received buffer length are not guarded here.
        return base.IsValid && (Command == ControlCommand.ReadCfm);
      }
    }
  }
}
