/*
 * Holds a device's status values in public, writable fields. The internal constructor fills them
 * once, for example from StatusInfoCfm.GetStatusInfo, and the object has no link back to any
 * packet.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types
{
  using System;

  /// <summary>
  /// Class holding all the status information data, see class Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol.StatusInfoCfm
  /// </summary>
  public class StatusInfo
  {
    public UInt16 DeviceType;
    public UInt16 HWVersion;
    public UInt16 SWType;
    public UInt16 SWVersion;
    public UInt16 ROMType;
    public UInt16 ROMVersion;
    public UInt32 MasterUniqueID;
    public UInt32 DeviceUniqueID;
    public byte RSSI;
    public byte BatteryState;
    public byte vccHighErrors;
    public byte vccLowErrors;

    /// <summary>
    /// The parameter names match the field names, so each assignment needs this. to reach the field
    /// rather than the parameter; the parameters follow the field order exactly.
    /// </summary>
    internal StatusInfo(
      ushort DeviceType,
      ushort HWVersion,
      ushort SWType,
      ushort SWVersion,
      ushort ROMType,
      ushort ROMVersion,
      uint MasterUniqueID,
      uint DeviceUniqueID,
      byte RSSI,
      byte BatteryState,
      byte vccHighErrors,
      byte vccLowErrors)
    {
      this.DeviceType = DeviceType;
      this.HWVersion = HWVersion;
      this.SWType = SWType;
      this.SWVersion = SWVersion;
      this.ROMType = ROMType;
      this.ROMVersion = ROMVersion;
      this.MasterUniqueID = MasterUniqueID;
      this.DeviceUniqueID = DeviceUniqueID;
      this.RSSI = RSSI;
      this.BatteryState = BatteryState;
      this.vccHighErrors = vccHighErrors;
      this.vccLowErrors = vccLowErrors;
    }
  }
}
