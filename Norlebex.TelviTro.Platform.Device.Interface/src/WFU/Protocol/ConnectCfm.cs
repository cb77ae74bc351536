namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// The Connect Confrimation is sent in response to receiving an Connect Request.
  /// </summary>
  public class ConnectCfm : GenericCommandCfm
  {
    private enum FieldOffset :short
    {
      /// <summary>
      /// Status and Result repeat GenericCommandCfm's layout and must stay at 3 and 4 to match the
      /// inherited properties.
      /// </summary>
      Status        = 3,
      Result        = 4,
      MasterUniqueId= 5,
      /// <summary>
      /// 5 + 4 = 9, so the master ID ends where the device ID begins.
      /// </summary>
      DeviceUniqueId = 9,
    }

    private enum FieldSize : short
    {
      Status        = 1,
      Result        = 1,
      MasterUniqueId = 4,
      DeviceUniqueId = 4,
    }

    /// <summary>Initializes a new instance of the <see cref="ConnectCfm"/> class.</summary>
    public ConnectCfm(byte[] data) : base(data)
    {
    }

    public uint MasterUniqueId
    {
      get { return GetInt32U((int)FieldOffset.MasterUniqueId); }
      set { SetInt32U((int)FieldOffset.MasterUniqueId, value); }
    }

    public uint DeviceUniqueId
    {
      get { return GetInt32U((int)FieldOffset.DeviceUniqueId); }
      set { SetInt32U((int)FieldOffset.DeviceUniqueId, value); }
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastConnectReq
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
        // Rejects any packet whose command byte is not ConnectCfm. The IDs read from a packet that
        // fails this test are meaningless.
        return base.IsValid && (Command == ControlCommand.ConnectCfm);
      }
    }
  }
}
