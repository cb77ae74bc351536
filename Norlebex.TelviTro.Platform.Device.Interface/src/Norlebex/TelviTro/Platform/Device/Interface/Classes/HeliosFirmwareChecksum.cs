/*
 * Holds a CRC-32 value and an Adler-32 value as a pair. The parameterless constructor leaves both
 * at zero.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public class HeliosFirmwareChecksum
    {
        public HeliosFirmwareChecksum()
        {
            _crc32 = 0;
            _adler32 = 0;
        }

        public HeliosFirmwareChecksum(uint crc32, uint adler32)
        {
            _crc32 = crc32;
            _adler32 = adler32;
        }

        public uint _crc32 { get; set; }
        public uint _adler32 { get; set; }
    }
}
