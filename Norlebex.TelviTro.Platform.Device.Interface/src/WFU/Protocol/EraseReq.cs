namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System.Linq;

  /// <summary>
  /// The Erase Request is sent to initiate a erase of a memory block.<br/>
  /// The action responds with a Erase Confirmation.
  /// </summary>
  public class EraseReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address     = 3,
      EraseLength = 7
    }

    private enum FieldSize : short
    {
      Address     = 4,
      EraseLength = 4
    }

    /// <summary>Initializes a new instance of the <see cref="EraseReq"/> class.</summary>
    public EraseReq() : base()
    {
      Command = ControlCommand.EraseReq;
      // 1 command byte + 4 address bytes + 4 length bytes = 9.
      Length = 9;
    }

    /// <summary>Initializes a new instance of the <see cref="EraseReq"/> class. / overload needed due to default ctor...</summary>
    public EraseReq(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Starting address of memory from where to erase
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of erase in bytes
    /// </summary>
    public uint EraseLength
    {
      get { return GetInt32U((int)FieldOffset.EraseLength); }
      set { SetInt32U((int)FieldOffset.EraseLength, value); }
    }
  }
}
