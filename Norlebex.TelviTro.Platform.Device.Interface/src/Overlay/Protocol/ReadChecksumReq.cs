/*
 * Request packet carrying only the header and the ReadChecksum command value 3.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ReadChecksumReq : Packet
    {
        public ReadChecksumReq(HidDevice dev)
            : base(dev, OverlayRequest.ReadChecksumReq)
        {
        }
    }
}
