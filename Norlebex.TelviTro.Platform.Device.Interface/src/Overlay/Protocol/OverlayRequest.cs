namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    /// <summary>
    /// ushort request codes for overlay operations.
    /// Unnumbered members continue the count: UploadOverlayCfm is 2, ReadChecksumReq 3 and
    /// ReadChecksumCfm 4.
    /// </summary>
    public enum OverlayRequest : ushort
    {
        UploadOverlay = 0x01,
        ExecuteTest = 0x02,
        ReadChecksum = 0x03,
        ExecuteMnf = 0x04,
        FlushCaches = 0x05,

        UploadOverlayReq = UploadOverlay,
        UploadOverlayCfm,
        ReadChecksumReq = ReadChecksum,
        ReadChecksumCfm,
    }
}
