/*
 * Parameterless overlay request built only from the device and the FlushCaches request code.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class FlushCachesReq : Packet
    {
        public FlushCachesReq(HID.HidDevice dev) : base(dev, OverlayRequest.FlushCaches)
        {
        }
    }

}
