using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration
{
  public enum DspMode : byte
  {
    /// <summary>
    /// Implicit values: ZOOM1 1, ZOOM2 2, UNDEFINED 3.
    /// </summary>
    OMNI = 0,
    ZOOM1,
    ZOOM2,
    UNDEFINED,
    // The mode bits below the attribute flags
    Mask = 0x07
  }

  /// <summary>
  /// Bit flags that combine; bits 0x01 to 0x04 are not used, so the members can share a byte with a
  /// value in the low bits.
  /// </summary>
  [Flags]
  public enum DspAttributes : byte
  {
    None = 0,
    VAD = 1 << 3, // Bit 0x08
    SNC = 1 << 4, // Bit 0x10
    NoiseCanceller = 1 << 5, // Bit 0x20
    AntiShock = 1 << 6, // Bit 0x40
    BodyNoiseSuppression = 1 << 7, // Bit 0x80
    Vad = VAD,
    Snc = SNC,
  }
}
