namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Execute Confrimation is sent in response to receiving an Execute Request.
  /// </summary>
  public class ExecuteCfm : GenericCommandCfm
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

    /// <summary>Initializes a new instance of the <see cref="ExecuteCfm"/> class.</summary>
    public ExecuteCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastExecuteReq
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
        // Only the command byte decides validity. ResultOfLastExecuteReq must be checked
        // separately for the outcome.
        return base.IsValid && (Command == ControlCommand.ExecuteCfm);
      }
    }
  }
}
