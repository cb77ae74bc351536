namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Erase Confrimation is sent in response to receiving an Erase Request.
  /// </summary>
  public class EraseCfm : GenericCommandCfm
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

    /// <summary>Initializes a new instance of the <see cref="EraseCfm"/> class.</summary>
    public EraseCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastEraseReq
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
        // Only the command byte is checked. The Result value is left to the caller to interpret.
        return base.IsValid && (Command == ControlCommand.EraseCfm);
      }
    }
  }
}
