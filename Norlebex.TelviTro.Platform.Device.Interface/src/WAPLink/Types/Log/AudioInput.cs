/*
 * Gives the logged audio input as a byte, from None = 0 through ProximityMic = 5.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log
{
  public enum  AudioInput : byte
  {
    None,
    OneMic,
    TwoMics,
    AudioOnly,
    AudioPlusMic,
    ProximityMic
  }
}
