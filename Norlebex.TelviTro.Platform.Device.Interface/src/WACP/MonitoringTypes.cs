/*
 * Byte codes for two monitoring formats; values start at 0x01, so 0 matches neither.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP
{
  public enum MonitoringTypes : byte
  {
    DM2_Version1          = 0x01,

    Short                 = 0x02,
  }
}
