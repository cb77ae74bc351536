namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Poll Confrimation is sent in response to receiving an Poll Request.
  /// </summary>
  public class PollCfm : GenericCommandCfm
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

    /// <summary>Initializes a new instance of the <see cref="PollCfm"/> class.</summary>
    public PollCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastPollReq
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
        // The command checked here is PollingCfm, not a Poll-named member.
        return base.IsValid && (Command == ControlCommand.PollingCfm);
      }
    }
  }
}
