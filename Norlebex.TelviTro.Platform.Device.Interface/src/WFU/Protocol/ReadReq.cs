namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System.Linq;

  /// <summary>
  /// The Read Request is sent to initiate a read of a memory block.<br/>
  /// The action responds with a Read Confirmation.
  /// </summary>
  public class ReadReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address    = 3,
      ReadLength = 7
    }

    private enum FieldSize : short
    {
      Address    = 4,
      ReadLength = 1
    }

    /// <summary>Initializes a new instance of the <see cref="ReadReq"/> class.</summary>
    public ReadReq() : base()
    {
      Command = ControlCommand.ReadReq;
      // 1 command + 4 address + 1 length = 6.
      Length = 6;
    }

    /// <summary>
    /// Starting address of memory from where to read
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of read in bytes
    /// </summary>
    public byte ReadLength
    {
      get { return GetInt8U((int)FieldOffset.ReadLength); }
      set { SetInt8U((int)FieldOffset.ReadLength, value); }
    }
  }
}
