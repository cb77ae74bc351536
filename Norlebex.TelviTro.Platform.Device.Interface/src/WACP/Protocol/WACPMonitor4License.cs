/*
 * Defines the license-monitoring exchange. When both category arrays hold at least six entries,
 * the internal request writes 14 bytes: TxCategory, then the first six bytes of AllowedTxCategory
 * and of AllowedRxCategory, each reversed, then Monitoring4LicenseType. The confirmation parses 20
 * bytes in order: status, a 10-byte ASCII serial number, a 4-byte network id, a 4-byte firmware
 * version and the average link quality. Each reader returns the rest of the list for the next.
 */
using System;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP Monitor request to a hearing instrument
    /// </summary>
    internal class Monitor4LicenseWACPReq : WACPMessage
    {
        public Monitor4LicenseWACPReq()
            : base(WACPCommand.E_WACP_MONITOR4LICENSE_REQ)
        {
            Writers.Add((buffer) =>
            {
                buffer.Add(this.TxCategory);
                return buffer;
            });

            Writers.Add((buffer) =>
            {
                // Only the first six bytes are sent, reversed. A shorter array writes fewer bytes
                // and shifts every later field, and a null array makes Take throw
                // ArgumentNullException.
                buffer.AddRange(this.AllowedTxCategory.Take(6).Reverse());
                return buffer;
            });

            Writers.Add((buffer) =>
            {
                buffer.AddRange(this.AllowedRxCategory.Take(6).Reverse());
                return buffer;
            });

            Writers.Add((buffer) =>
            {
                buffer.Add(this.Monitoring4LicenseType);
                return buffer;
            });
        }

        public byte TxCategory { get; set; }

        public byte[] AllowedTxCategory { get; set; }

        public byte[] AllowedRxCategory { get; set; }

        public byte Monitoring4LicenseType { get; set; }
    }

    /// <summary>
    /// The WACP Monitor4License confirmation from a hearing instrument
    /// </summary>
    public class Monitor4LicenseWACPCfm : WACPMessage
    {
        public Monitor4LicenseWACPCfm() : base(WACPCommand.E_WACP_MONITOR4LICENSE_CFM)
        {
            Readers.Add((buffer) =>
            {
                this.Status = buffer.First();
                return buffer.Skip(1).ToList();
            });

            {
                ASCIIEncoding enc = new ASCIIEncoding();
                Readers.Add((buffer) =>
                {
                    // The ten serial bytes are reversed, cut at the first zero and trimmed, so
                    // wire bytes 00 (eight times) 42 41 become 41 42 and then the string AB. One
                    // ASCIIEncoding instance, created in the enclosing block, is captured by this
                    // reader.
                    this.DisplaySerialNumber = enc.GetString(buffer.Take(10).Reverse().TakeWhile(_ => _ != 0).ToArray()).Trim();
                    return buffer.Skip(10).ToList();
                });
            }

            Readers.Add((buffer) =>
            {
                // The four bytes are reversed before BitConverter reads them, so on a
                // little-endian host wire bytes 01 02 03 04 give 0x01020304. FirmwareVersion below
                // is decoded the same way, and fewer than four remaining bytes make ToUInt32
                // throw.
                this.NetworkId = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                return buffer.Skip(4).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.FirmwareVersion = BitConverter.ToUInt32(buffer.Take(4).Reverse().ToArray(), 0);
                return buffer.Skip(4).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.AverageLinkQuality = buffer.First();
                return buffer.Skip(1).ToList();
            });
        }

        public byte Status { get; private set; }

        public string DisplaySerialNumber { get; private set; }

        public uint NetworkId { get; private set; }

        public uint FirmwareVersion { get; private set; }

        public byte AverageLinkQuality { get; private set; }

        public override string ToString()
        {
            return base.ToString() + string.Format(CultureInfo.InvariantCulture, ": Status {0:X2}, DisplaySerialNumber \"{1}\", NetworkId {2:X8}, Firmware {3:X8}, AverageLinkQuality {4:X2}"
                , Status, DisplaySerialNumber, NetworkId, FirmwareVersion, AverageLinkQuality);
        }
    }
}
