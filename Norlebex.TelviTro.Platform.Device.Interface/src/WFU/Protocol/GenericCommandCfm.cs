namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  /// <summary>
  /// Base for every confirmation. It exposes the Status byte at 3 and the Result byte at 4, which
  /// all derived layouts share.
  /// </summary>
  public class GenericCommandCfm : WFUPacket
  {
    private enum FieldOffset : short
    {
      Status = 3,
      Result = 4,
    }

    private enum FieldSize : short
    {
      Status = 1,
      Result = 1,
    }

    /// <summary>
    /// Wraps the received buffer without checking its length, so reading a field past the end of a
    /// short buffer depends on ByteManipulator.
    /// </summary>
    public GenericCommandCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Reports the current progress of a data transfer.
    /// </summary>
    public byte Status
    {
      get { return GetInt8U((int)FieldOffset.Status); }
      set { SetInt8U((int)FieldOffset.Status, value); }
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte Result
    {
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }
  }
}
