/*
 * Gives the logged FM/DM mode as a byte, from None = 0 through FMPlusDMPlusTeamTeaching = 6.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log

{
  public enum FMMode : byte
  {
    None = 0,
    FM,
    FMPlusTeamTeaching,
    DM,
    DMPlusTeamTeaching,
    FMPlusDM,
    FMPlusDMPlusTeamTeaching
  };
}
