/*
 * Parses the get-network confirmation as a fixed run of fields: a flags byte, the creator's
 * transmit category, six-byte allowed transmit and receive category arrays, and a four-byte
 * network id. None of these fields is optional. Each reader consumes its bytes and returns the
 * rest, so the order of the Add calls gives the layout, 18 bytes in total.
 */
using System;
using System.Linq;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    using System.Globalization;

    public class GetNetWACPCfm : WACPMessage
    {
        public byte Flags { get; private set; }

        public byte NetworkCreatorTxCategory { get; private set; }
        public byte[] NetworkCreatorAllowedTxCategory { get; private set; }
        public byte[] NetworkCreatorAllowedRxCategory { get; private set; }
        public uint NetworkId { get; private set; }

        public GetNetWACPCfm() : base(WACPCommand.E_WACP_GETNET_CFM)
        {
            Readers.Add(
                buffer =>
                {
                    Flags = buffer.First();
                    return buffer.Skip(1).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    NetworkCreatorTxCategory = buffer.First();
                    return buffer.Skip(1).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // Stored reversed, so element 0 holds the sixth wire byte of the field; the
                    // receive array below is handled the same way.
                    NetworkCreatorAllowedTxCategory = buffer.Take(6).Reverse().ToArray();
                    return buffer.Skip(6).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    NetworkCreatorAllowedRxCategory = buffer.Take(6).Reverse().ToArray();
                    return buffer.Skip(6).ToList();
                });

            Readers.Add(
                buffer =>
                {
                    // Reversed before BitConverter, so on a little-endian host the wire bytes 00
                    // 00 01 02 give 0x00000102.
                    NetworkId = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                    return buffer.Skip(4).ToList();
                });
        }

        /// <summary>
        /// Arrays are joined with commas here. Calling this before parsing throws on the still-null
        /// arrays.
        /// </summary>
        public override string ToString()
        {
            return
                base.ToString() +
                string.Format(CultureInfo.InvariantCulture,
                    "Flags {0:X2}, NetworkCreatorTxCategory {1:X2}, NetworkCreatorAllowedTxCategory ({2}), NetworkCreatorAllowedRxCategory ({3}), NetworkId {4:X8}",
                    Flags,
                    NetworkCreatorTxCategory,
                    string.Join(",", NetworkCreatorAllowedTxCategory.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    string.Join(",", NetworkCreatorAllowedRxCategory.Select(b => string.Format(CultureInfo.InvariantCulture, "{0:X2}", b)).ToArray()),
                    NetworkId);
        }
    }
}
