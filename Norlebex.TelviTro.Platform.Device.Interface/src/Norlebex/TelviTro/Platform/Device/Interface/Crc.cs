namespace Norlebex.TelviTro.Platform.Device.Interface
{
    /// <summary>
    /// CRC-32 (reflected polynomial 0xEDB88320) with initial value 0xFFFFFFFF and no final XOR,
    /// so a CRC computed in chunks with CalculateCont, starting from uint.MaxValue, equals the
    /// one-shot Calculate over the same bytes.
    /// </summary>
    public static class Crc
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                result[i] = c;
            }
            return result;
        }

        public static uint Calculate(byte[] data, int offset, int count)
        {
            return CalculateCont(data, offset, count, uint.MaxValue);
        }

        /// <summary>
        /// Continues crc over count bytes of data from offset.
        /// </summary>
        public static uint CalculateCont(byte[] data, int offset, int count, uint crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
