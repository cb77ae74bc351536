namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Write Request is sent to initiate a write of a memory block.<br/>
  /// The action responds with a Write Confirmation.
  /// </summary>
  public class WriteReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address     = 3,
      SendLength  = 7,
      DataToWrite = 8
    }

    private enum FieldSize : short
    {
      Address     = 4,
      SendLength  = 1,
      DataToWrite = 24
    }

    /// <summary>Initializes a new instance of the <see cref="WriteReq"/> class.</summary>
    public WriteReq() : base()
    {
      Command = ControlCommand.WriteReq;
      // 1 + 4 + 1 + 24 = 30. With the 2 bytes for type and length this fills the 32-byte buffer.
      Length = 30;
    }

    /// <summary>Initializes a new instance of the <see cref="WriteReq"/> class. / overload needed due to default ctor...</summary>
    public WriteReq(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Starting address of memory to write
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of data in bytes
    /// </summary>
    public byte SendLength
    {
      get { return GetInt8U((int)FieldOffset.SendLength); }
      set { SetInt8U((int)FieldOffset.SendLength, value); }
    }

    /// <summary>
    /// Data to write.
    /// </summary>
    public byte[] DataToWrite
    {
      get
      {
        // Sized from SendLength, so it must be set before DataToWrite is read back.
        byte[] data = new byte[SendLength];
        GetBytes((int)FieldOffset.DataToWrite, data);
        return data;
      }

      // Copies the array starting at offset 8. Anything longer than 24 bytes runs past the
      // declared field into the rest of the buffer.
      set { SetBytes((int)FieldOffset.DataToWrite, value); }
    }

  }
}
