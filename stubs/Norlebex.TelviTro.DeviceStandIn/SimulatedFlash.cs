// Stand-in for a device's flash memory: bytes by address, erased bytes reading 0xFF; the application image
// at the start of a program area names its firmware version.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Norlebex.TelviTro.DeviceStandIn
{
    internal class SimulatedFlash
    {
        private readonly IDictionary<uint, byte> bytes = new Dictionary<uint, byte>();

        public byte[] Read(uint address, uint count)
        {
            byte[] result = new byte[count];
            lock (bytes)
            {
                for (uint i = 0; i < count; i++)
                {
                    byte value;
                    result[i] = bytes.TryGetValue(address + i, out value) ? value : (byte)0xFF;
                }
            }
            return result;
        }

        public void Write(uint address, byte[] data)
        {
            lock (bytes)
            {
                for (uint i = 0; i < data.Length; i++)
                {
                    bytes[address + i] = data[i];
                }
            }
        }

        public void Erase(uint startAddress, uint endAddress)
        {
            lock (bytes)
            {
                foreach (uint address in bytes.Keys.Where(a => a >= startAddress && a <= endAddress).ToList())
                {
                    bytes.Remove(address);
                }
            }
        }

        /// <summary>
        /// The version the image at the address names after the given word ("firmware 1.2.3"),
        /// null without a valid image.
        /// </summary>
        public Version ImageVersion(uint address, string word)
        {
            Match match = Regex.Match(Encoding.ASCII.GetString(Read(address, 64)), word + @" (\d+)\.(\d+)\.(\d+)");
            return match.Success
                ? new Version(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value))
                : null;
        }
    }
}
