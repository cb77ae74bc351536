/*
 * Reads and writes the fields of a status-information confirmation directly in the packet's byte
 * buffer at fixed offsets, and can copy them into a standalone StatusInfo. Each property pairs one
 * offset with an inherited GetInt or SetInt helper, so a getter always shows the current buffer
 * contents and a setter changes that buffer in place. Check IsValid first, because it is the only
 * check of the command byte.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  using System;

  /// <summary>
  /// The Status Information Confrimation is sent in response to receiving an Status Information Request.
  /// </summary>
  public class StatusInfoCfm : GenericCommandCfm
  {
    /// <summary>
    /// Byte positions from the start of the packet; positions 0 to 2 hold the common header, and
    /// the payload runs from 3 up to the last single-byte field at 28, so the packet uses 29 bytes.
    /// </summary>
    private enum FieldOffset :short
    {
      Status         = 3,
      Result         = 4,
      DeviceType     = 5,
      HWVersion      = 7,
      SWType         = 9,
      SWVersion      = 11,
      ROMType        = 13,
      ROMVersion     = 15,
      MasterUniqueID = 17,
      DeviceUniqueID = 21,
      RSSI           = 25,
      BatteryState   = 26,
      vccHighErrors  = 27,
      vccLowErrors   = 28,
    }

    /// <summary>
    /// Widths in bytes; each offset equals the previous offset plus its width, for example
    /// DeviceUniqueID at 21 plus 4 gives RSSI at 25.
    /// </summary>
    private enum FieldSize : short
    {
      Status         = 1,
      Result         = 1,
      DeviceType     = 2,
      HWVersion      = 2,
      SWType         = 2,
      SWVersion      = 2,
      ROMType        = 2,
      ROMVersion     = 2,
      MasterUniqueID = 4,
      DeviceUniqueID = 4,
      RSSI           = 1,
      BatteryState   = 1,
      vccHighErrors  = 1,
      vccLowErrors   = 1,
    }

    /// <summary>Initializes a new instance of the <see cref="StatusInfoCfm"/> class.</summary>
    public StatusInfoCfm(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Indicates the result of the last request
    /// </summary>
    public byte ResultOfLastStatusInfoRequest
    {
      // Reads and writes the same byte as the inherited Result property.
      get { return GetInt8U((int)FieldOffset.Result); }
      set { SetInt8U((int)FieldOffset.Result, value); }
    }

    public UInt16 DeviceType
    {
      get { return GetInt16U((int)FieldOffset.DeviceType); }
      set { SetInt16U((int)FieldOffset.DeviceType, value); }
    }

    public UInt16 HWVersion
    {
      get { return GetInt16U((int)FieldOffset.HWVersion); }
      set { SetInt16U((int)FieldOffset.HWVersion, value); }
    }

    public UInt16 SWType
    {
      get { return GetInt16U((int)FieldOffset.SWType); }
      set { SetInt16U((int)FieldOffset.SWType, value); }
    }

    public UInt16 SWVersion
    {
      get { return GetInt16U((int)FieldOffset.SWVersion); }
      set { SetInt16U((int)FieldOffset.SWVersion, value); }
    }

    public UInt16 ROMType
    {
      get { return GetInt16U((int)FieldOffset.ROMType); }
      set { SetInt16U((int)FieldOffset.ROMType, value); }
    }

    public UInt16 ROMversion
    {
      get { return GetInt16U((int)FieldOffset.ROMVersion); }
      set { SetInt16U((int)FieldOffset.ROMVersion, value); }
    }

    public UInt32 MasterUniqueID
    {
      get { return GetInt32U((int)FieldOffset.MasterUniqueID); }
      set { SetInt32U((int)FieldOffset.MasterUniqueID, value); }
    }

    public UInt32 DeviceUniqueID
    {
      get { return GetInt32U((int)FieldOffset.DeviceUniqueID); }
      set { SetInt32U((int)FieldOffset.DeviceUniqueID, value); }
    }

    public byte RSSI
    {
      get { return GetInt8U((int)FieldOffset.RSSI); }
      set { SetInt8U((int)FieldOffset.RSSI, value); }
    }

    public byte BatteryState
    {
      get { return GetInt8U((int)FieldOffset.BatteryState); }
      set { SetInt8U((int)FieldOffset.BatteryState, value); }
    }

    public byte vccHighErrors
    {
      get { return GetInt8U((int)FieldOffset.vccHighErrors); }
      set { SetInt8U((int)FieldOffset.vccHighErrors, value); }
    }

    public byte vccLowErrors
    {
      get { return GetInt8U((int)FieldOffset.vccLowErrors); }
      set { SetInt8U((int)FieldOffset.vccLowErrors, value); }
    }

    /// <summary>
    /// Indicates if this confirmation is valid, or garbage. Check this before using the other properties!
    /// </summary>
    public override bool IsValid
    {
      get
      {
        // Keeps the inherited checks and also requires the command byte to be StatusInfoCfm, so a
        // packet of another confirmation type is rejected.
        return base.IsValid && (Command == ControlCommand.StatusInfoCfm);
      }
    }

    /// <summary>
    /// Returns a class containing the status information
    /// </summary>
    /// <returns>Class containing the status information</returns>
    public WFU.Types.StatusInfo GetStatusInfo()
    {
      // Each argument goes through its property getter, so the values come from the buffer at call
      // time; the returned object holds copies, and later changes to the buffer do not reach it.
      return new WFU.Types.StatusInfo(
        DeviceType,
        HWVersion,
        SWType,
        SWVersion,
        ROMType,
        ROMversion,
        MasterUniqueID,
        DeviceUniqueID,
        RSSI,
        BatteryState,
        vccHighErrors,
        vccLowErrors);
    }
  }
}
