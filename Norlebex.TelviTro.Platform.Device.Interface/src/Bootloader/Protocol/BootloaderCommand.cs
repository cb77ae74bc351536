/*
 * Byte values for the download protocol's commands and protocol types. Each request has an odd
 * value and its confirmation the next even value, so the command expected in a reply is the
 * request plus one: WriteMemoryReq 0x03 is answered by WriteMemoryCfm 0x04.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public enum DownloadCommand : byte
    {
        ReadMemoryReq = 0x01,
        ReadMemoryCfm = 0x02,
        WriteMemoryReq = 0x03,
        WriteMemoryCfm = 0x04,
        EraseFlashBlockReq = 0X05,
        EraseFlashBlockCfm = 0X06,
        ReadChecksumReq = 0x07,
        ReadChecksumCfm = 0x08,
        RebootReq = 0x09,
        RebootCfm = 0x0A,
        VersionReq = 0x0B,
        VersionCfm = 0x0C,
        BluetoothReq = 0x0D,
        BluetoothCfm = 0x0E,
        RebootPrmReq = 0x0F,
        RebootPrmCfm = 0x10,
        WriteMemoryExtReq = 0x11,
        WriteMemoryExtCfm = 0x12,
        /// <summary>
        /// Values 0x13 to 0x16 have no name here, so casting such a byte to DownloadCommand yields
        /// an unnamed value.
        /// </summary>
        ReadChecksum2Req = 0x17,
        ReadChecksum2Cfm = 0x18,
        RevisionReq = 0x19,
        RevisionCfm = 0x1A,
        MinorRevisionReq = 0x1B,
        MinorRevisionCfm = 0x1C,
        ResetWriteBufferReq = 0x1D,
        ResetWriteBufferCfm = 0x1E,
        FillWriteBufferReq = 0x1F,
        FillWriteBufferCfm = 0x20,
        CommitWriteBufferReq = 0x21,
        CommitWriteBufferCfm = 0x22,
        ReadMemoryExtReq = 0x23,
        ReadMemoryExtCfm = 0x24,
        WriteMessageReq = 0x25,
        WriteMessageCfm = 0x26,
    }

    /// <summary>
    /// Byte-backed like DownloadCommand, so each value fits one message byte.
    /// </summary>
    public enum ProtocolType : byte
    {
        Download = 0x07,

        /// <summary>
        /// Protocol type value of the DynSL (Escort) device type query.
        /// </summary>
        Escort = 0x08
    }
}
