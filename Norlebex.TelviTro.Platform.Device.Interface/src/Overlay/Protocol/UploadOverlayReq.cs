/*
 * Upload request whose 32-bit little-endian Size and Address sit at offsets 4 and 8, that is
 * data[5] to data[12], with overlay bytes from offset 12 onward.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class UploadOverlayReq : Packet
    {
        enum FieldOffset : short { Size = 4, Address = 8, Data = 12 };
        enum FieldSize : short { Size = 4, Address = 4 };

        public UploadOverlayReq(HidDevice dev)
            : base(dev, OverlayRequest.UploadOverlayReq)
        {
        }

        /// <summary>
        /// Offset 12 is relative to data[1], so the payload starts at data[13]; in a 65-byte report
        /// that leaves room for 52 payload bytes.
        /// </summary>
        public static UInt32 DataOffset { get { return (UInt32)FieldOffset.Data; } }

        public UInt32 Size { get { return this.GetInt32U((int)FieldOffset.Size); } set { this.SetInt32U((int)FieldOffset.Size, value); } }
        public UInt32 Address { get { return this.GetInt32U((int)FieldOffset.Address); } set { this.SetInt32U((int)FieldOffset.Address, value); } }
    }
}
