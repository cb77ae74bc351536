namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    /// <summary>
    /// Unnumbered members continue the count: UploadOverlayCfm is 2, ReadChecksumReq 3 and
    /// ReadChecksumCfm 4.
    /// </summary>
    public enum OverlayRequest : ushort
    {
        UploadOverlayReq = 1,
        UploadOverlayCfm,
        ReadChecksumReq,
        ReadChecksumCfm,
    }
}
