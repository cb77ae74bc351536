/*
 * Overlay request that runs a manufacturing function on the device. It carries the function's
 * address at offset 0x04, followed by four unsigned 32-bit parameters P1 to P4 at 0x08 through
 * 0x14. MnfFunction sets every field before sending, and uses 0 for any parameter it was not
 * given.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ExecuteMnfReq : Packet
    {
        private enum FieldOffset : short
        {
            Address =       0x04,
            P1 =            0x08,
            P2 =            0x0c,
            P3 =            0x10,
            P4 =            0x14,
        }
        private enum FieldSize : short
        {
            Address =       sizeof(int),
            P1 =            sizeof(int),
            P2 =            sizeof(int),
            P3 =            sizeof(int),
            P4 =            sizeof(int),
        }

        public ExecuteMnfReq(HID.HidDevice dev) : base(dev, OverlayRequest.ExecuteMnf)
        {
        }

        public uint Address
        {
            get { return GetInt32U((int)FieldOffset.Address); }
            // Stores the value with its lowest bit set: 0x20001000 is written as 0x20001001, and
            // the getter returns the stored value, not the one assigned.
            set { SetInt32U((int)FieldOffset.Address, value | 1u); }
        }

        public uint P1
        {
            get { return GetInt32U((int)FieldOffset.P1); }
            set { SetInt32U((int)FieldOffset.P1, value); }
        }

        public uint P2
        {
            get { return GetInt32U((int)FieldOffset.P2); }
            set { SetInt32U((int)FieldOffset.P2, value); }
        }

        public uint P3
        {
            get { return GetInt32U((int)FieldOffset.P3); }
            set { SetInt32U((int)FieldOffset.P3, value); }
        }

        public uint P4
        {
            get { return GetInt32U((int)FieldOffset.P4); }
            set { SetInt32U((int)FieldOffset.P4, value); }
        }
    }

}
