/*
 * Lists receiver status bytes, numbered implicitly. Ok is 0, the Ook group runs from 9 to 15, and
 * ProgramError is 17.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log

{
  public enum RXStatus : byte
  {
    Ok = 0,
    Cancel,
    Busy,
    Unknown,
    Overflow,
    BatteryLow,
    BadRssi,
    AudioError,
    NotSync,
    OokTimeout,
    OokCollision,
    OokOutOfRange,
    OokAborted,
    OokJitter,
    OokBattery,
    OokError,
    WaxError,
    ProgramError
  };
}
