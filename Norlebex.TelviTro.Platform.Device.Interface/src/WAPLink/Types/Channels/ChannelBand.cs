/*
 * Lists channel band codes. The values do not follow declaration order: J is 0x63, and 0x04 has no
 * member, so a band cannot be found by its position.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels
{
  public enum ChannelBand : byte
  {
    Undefined     = 0x00,
    H             = 0x01,
    HA            = 0x02,
    HB            = 0x03,
    N             = 0x05,
    NA            = 0x06,
    NB            = 0x07,
    J             = 0x63,
    HX            = 0x08,
    HY            = 0x09,
    NPP           = 0x0A,
    NG1           = 0x0B,
  }
}
