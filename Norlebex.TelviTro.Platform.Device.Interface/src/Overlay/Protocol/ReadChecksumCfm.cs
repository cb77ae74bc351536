/*
 * Confirmation packet over a caller-supplied report. Its 32-bit little-endian Checksum comes from
 * offset 0, that is data[1] to data[4], and IsValid checks only that the array is non-null.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ReadChecksumCfm : Packet
    {
        public ReadChecksumCfm(Byte[] data) : base(data) { }

        enum FieldOffset : short { Checksum = 0 };
        enum FieldSize : short { Checksum = 4 };

        public UInt32 Checksum
        {
            get { return this.GetInt32U((int)FieldOffset.Checksum); }
            set { this.SetInt32U((int)FieldOffset.Checksum, value); }
        }

        public override bool IsValid
        {
            get
            {
                return base.IsValid;
            }
        }
    }
}
