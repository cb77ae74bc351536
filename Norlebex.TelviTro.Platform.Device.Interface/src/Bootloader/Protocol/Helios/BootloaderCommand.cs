/*
 * Command byte values for Helios bootloader packets. Apart from InvalidCmd (0), requests are odd
 * and confirmations take the next even value; several requests here have no named confirmation.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    public enum BootloaderCommand : byte
    {
        InvalidCmd = 0,
        GetVersionReq = 1,
        GetVersionCfm = 2,
        ResetWriteBufferReq = 3,
        ResetWriteBufferCfm = 4,
        FillWriteBufferReq = 5,
        CommitWriteBufferReq = 7,
        ExecuteReq = 9,
        ReadChecksumReq = 11,
        ReadChecksumCfm = 12,
        RebootPrmReq = 13
    }
}
