namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Lock Confrimation is sent in response to receiving an Lock Request.
  /// </summary>
  public class LockCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      Status =  3,
      Result =  4,
    }

    private enum FieldSize : short
    {
      Status = 1,
      Result = 1,
    }

    /// <summary>Initializes a new instance of the <see cref="LockCfm"/> class.</summary>
    /// <param name="data">The byte array.</param>
    public LockCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastLockReq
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
        // Validity here means only that the command byte is LockCfm.
        return base.IsValid && (Command == ControlCommand.LockCfm);
      }
    }
  }
}
