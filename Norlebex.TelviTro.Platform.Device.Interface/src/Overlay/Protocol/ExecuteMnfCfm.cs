/*
 * Reply to a manufacturing function, wrapping the raw report data read from the device. Four
 * unsigned 32-bit results R1 to R4 lie back to back at offsets 0, 4, 8 and 12, so together they
 * span 16 bytes. MnfFunction checks IsValid, which only defers to the base packet, before copying
 * the four values into a ResultData in the same order.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ExecuteMnfCfm : Packet
    {
        private enum FieldOffset : short
        {
            R1 =            0x00,
            R2 =            0x04,
            R3 =            0x08,
            R4 =            0x0c,
        }
        private enum FieldSize : short
        {
            R1 =            sizeof(int),
            R2 =            sizeof(int),
            R3 =            sizeof(int),
            R4 =            sizeof(int),
        }

        public ExecuteMnfCfm(byte[] data) : base(data)
        {
        }

        public uint R1
        {
            get { return GetInt32U((int)FieldOffset.R1); }
            set { SetInt32U((int)FieldOffset.R1, value); }
        }

        public uint R2
        {
            get { return GetInt32U((int)FieldOffset.R2); }
            set { SetInt32U((int)FieldOffset.R2, value); }
        }

        public uint R3
        {
            get { return GetInt32U((int)FieldOffset.R3); }
            set { SetInt32U((int)FieldOffset.R3, value); }
        }

        public uint R4
        {
            get { return GetInt32U((int)FieldOffset.R4); }
            set { SetInt32U((int)FieldOffset.R4, value); }
        }

        public override bool IsValid
        {
            get { return base.IsValid; }
        }
    }

}
