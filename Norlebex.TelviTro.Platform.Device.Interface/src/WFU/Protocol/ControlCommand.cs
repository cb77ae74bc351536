/*
 * Lists WFU control command codes. Unlike the WAPLink enums, each request here is even and its
 * confirmation is the next odd value, with no members at 0x06 to 0x0F or 0x20 to 0x23.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol
{
  public enum ControlCommand : byte
  {
    ConnectReq        = 0x02,
    ConnectCfm        = 0x03,
    PollingReq        = 0x04,
    PollingCfm        = 0x05,
    StatusInfoReq     = 0x10,
    StatusInfoCfm     = 0x11,
    WriteReq          = 0x12,
    WriteCfm          = 0x13,
    EraseReq          = 0x14,
    EraseCfm          = 0x15,
    ChkSumReq         = 0x16,
    ChkSumCfm         = 0x17,
    ReadReq           = 0x18,
    ReadCfm           = 0x19,
    ExecuteReq        = 0x1A,
    ExecuteCfm        = 0x1B,
    Unlockreq         = 0x1C,
    UnlockCfm         = 0x1D,
    Lockreq           = 0x1E,
    LockCfm           = 0x1F,
    SetFlashAddrReq   = 0x24,
    SetFlashAddrCfm   = 0x25,

    /// <summary>
    /// These are other spellings that share the values above; for example, ChecksumReq is 0x16, the
    /// same as ChkSumReq.
    /// </summary>
    ChecksumReq       = ChkSumReq,
    UnlockReq         = Unlockreq,
    LockReq           = Lockreq,
  }
}
