namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Execute Request executes a function on the device. It can have optional data in a parameter.<br/>
  /// The action responds with an Execute Confirmation.
  /// </summary>
  public class ExecuteReq : WFUPacket
  {
    private enum FieldOffset :short
    {
      Address       = 3,
      ExeLength     = 7,
      /// <summary>
      /// Parameter follows the one-byte ExeLength at 7 and may take up to 20 bytes.
      /// </summary>
      Parameter     = 8
    }

    private enum FieldSize : short
    {
      Address       = 4,
      ExeLength     = 1,
      Parameter     = 20
    }

    /// <summary>Initializes a new instance of the <see cref="ExecuteReq"/> class.</summary>
    public ExecuteReq() : base()
    {
      Command = ControlCommand.ExecuteReq;
      // 1 + 4 + 1 + 20 = 26, so the full parameter area is always counted, whatever ExeLength is.
      Length = 26;
    }

    /// <summary>
    /// Address of void function to execute
    /// </summary>
    public uint Address
    {
      get { return GetInt32U((int)FieldOffset.Address); }
      set { SetInt32U((int)FieldOffset.Address, value); }
    }

    /// <summary>
    /// Length of parameter in bytes
    /// </summary>
    public byte ExeLength
    {
      get { return GetInt8U((int)FieldOffset.ExeLength); }
      set { SetInt8U((int)FieldOffset.ExeLength, value); }
    }

    /// <summary>
    /// Data parameter needed in the execute function.
    /// </summary>
    public byte[] Parameter
    {
      get
      {
        // The array is sized from ExeLength, so set ExeLength before reading. A value of 0 gives
        // an empty array.
        byte[] data = new byte[ExeLength];
        GetBytes((int)FieldOffset.Parameter, data);
        return data;
      }

      // ExeLength is not updated when the parameter is set, so set both.
      set { SetBytes((int)FieldOffset.Parameter, value); }
    }
  }
}
