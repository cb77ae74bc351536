/*
 * Lists logged error codes as bytes. Zero means no error, and the errors fill a contiguous run
 * from 0x80 (OnBoot) to 0x9A (LoggerErrorTimeInvalid), so every error value has its top bit set.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Log

{
  public enum ErrorCode : byte  
  {
    None                  = 0,
    OnBoot                = 0x80,
    ShutdownIncorrect     = 0x81,
    BatteryLow            = 0x82,
    MicMuteLong           = 0x83,
    NoAudioInput          = 0x84,
    FreqNotSynchronized   = 0x85,
    BadRssi               = 0x86,
    Communication         = 0x87,
    SynthChannelSpacing   = 0x88,
    SynthFreqOutOfRange   = 0x89,
    SynthLockTimeout      = 0x8A,
    SynthUnknownError     = 0x8B,
    DataLoggerError       = 0x8C,
    DspInitFail           = 0x8D,
    RxError               = 0x8E,
    /// <summary>
    /// The USB-related codes run without a gap from 0x8F (UsbGeneric) to 0x98 (UsbLinkBroken).
    /// </summary>
    UsbGeneric            = 0x8F,
    UsbInvalidDriverRequest  = 0x90,
    UsbSpuriousReq           = 0x91,
    UsbSpuriousCfm           = 0x92,
    UsbExcessiveReadSize     = 0x93,
    UsbExcessiveWriteSize    = 0x94,
    UsbWriteFailed           = 0x95,
    UsbWriteTimedOut         = 0x96,
    UsbReadTimedOut          = 0x97,
    UsbLinkBroken            = 0x98,
    MtnSleeping              = 0x99,
    LoggerErrorTimeInvalid   = 0x9A
  };
}
