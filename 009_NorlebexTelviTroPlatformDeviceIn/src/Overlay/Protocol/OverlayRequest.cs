namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    /// <summary>
    /// ushort request codes for overlay operations.
    /// </summary>
    public enum OverlayRequest : ushort
    {
        UploadOverlay = 0x01,
        ExecuteTest = 0x02,
        ReadChecksum = 0x03,
        ExecuteMnf = 0x04,
        FlushCaches = 0x05,

        UploadOverlayReq = UploadOverlay,
        ReadChecksumReq = ReadChecksum,
    }
}
