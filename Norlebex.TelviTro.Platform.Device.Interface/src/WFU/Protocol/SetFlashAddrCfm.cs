namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Set Flash Address Confrimation is sent in response to receiving an Set FLash Request.
  /// </summary>
  public class SetFlashAddrCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      Status = 3,
      Result = 4,
    }

    private enum FieldSize : short
    {
      Status = 1,
      Result = 1,
    }

    /// <summary>Initializes a new instance of the <see cref="SetFlashAddrCfm"/> class.</summary>
    public SetFlashAddrCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastSetFlashAddrReq
    {
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }

    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Only the command byte is compared with SetFlashAddrCfm.
        return base.IsValid && (Command == ControlCommand.SetFlashAddrCfm);
      }
    }
  }
}
