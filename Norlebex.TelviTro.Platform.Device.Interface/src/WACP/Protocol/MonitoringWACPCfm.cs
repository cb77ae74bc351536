/*
 * Decodes the device's monitoring reply by adding five readers to the inherited Readers list. Each
 * reader takes its field from the front of the buffer and returns the rest, so the readers must
 * run in the order they are added. The properties are set only by these readers, and ToString
 * prints them in hex.
 */
using System;
using System.Linq;
using System.Text;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    using System.Globalization;

    /// <summary>
    /// Fixed-layout reply of 1+10+4+4+1 = 20 bytes.
    /// </summary>
    public class MonitoringWACPCfm : WACPMessage
    {
        public byte Status { get; private set; }
        public string DisplaySerialNumber { get; private set; }

        public uint NetworkId { get; private set; }

        public uint FirmwareVersion { get; private set; }
        public byte AverageLinkQuality { get; private set; }

        public MonitoringWACPCfm() : base(WACPCommand.E_WACP_MONITORING_CFM)
        {
            // This one ASCII encoder is created per message and captured by the serial-number
            // reader.
            var enc = new ASCIIEncoding();

            // Reader order matches the wire layout, so adding or moving a reader shifts every
            // later field. First throws on an empty buffer.
            Readers.Add(
                buffer =>
                {
                    Status = buffer.First();
                    return buffer.Skip(1).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // The 10 serial bytes are reversed and cut at the first zero in that order,
                    // then trimmed of surrounding whitespace. All 10 bytes are consumed
                    // regardless.
                    DisplaySerialNumber = enc.GetString(
                        buffer.Take(10).Reverse()
                            .TakeWhile(t => t != 0).ToArray()).Trim();

                    return buffer.Skip(10).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // NetworkId and FirmwareVersion are both four bytes, reversed for
                    // BitConverter. On a little-endian host, wire 00 01 00 02 gives 0x00010002.
                    NetworkId = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                    return buffer.Skip(4).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // The same byte-order rule applies here: wire 01 02 03 04 gives 0x01020304 on
                    // a little-endian host.
                    FirmwareVersion = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                    return buffer.Skip(4).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // This is the last byte of the fixed layout. Any bytes after it are returned
                    // unread.
                    AverageLinkQuality = buffer.First();
                    return buffer.Skip(1).ToList();
                });
        }

        public override string ToString()
        {
            // Before parsing, DisplaySerialNumber is null and string.Format prints it as empty
            // quotes, not as the word null.
            return
                base.ToString() +
                string.Format(CultureInfo.InvariantCulture,
                    ": Status {0:X2}, " +
                    "DisplaySerialNumber \"{1}\", " +
                    "NetworkId {2:X8}, " +
                    "Firmware {3:X8}, " +
                    "AverageLinkQuality {4:X2}",
                    Status,
                    DisplaySerialNumber,
                    NetworkId,
                    FirmwareVersion,
                    AverageLinkQuality);
        }
    }

}
