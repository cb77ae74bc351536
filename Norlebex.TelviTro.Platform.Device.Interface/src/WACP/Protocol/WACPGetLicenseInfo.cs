/*
 * Defines the license-information query. The internal request has no payload. The confirmation
 * parses 28 bytes in order: transaction counter, license status, a 10-byte RILID, a 10-byte
 * PeerDSN and a 6-byte PeerMAC. Each reader takes its bytes from the front of the list it receives
 * and returns the rest for the next.
 */
using System;
using System.Globalization;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// The WACP GetLicenseInfo request to a hearing instrument
    /// </summary>
    internal class GetLicenseInfoWACPReq : WACPMessage
    {
        public GetLicenseInfoWACPReq()
            : base(WACPCommand.E_WACP_GETLICENSEINFO_REQ)
        {
        }
    }

    /// <summary>
    /// The WACP GetLicenseInfo conformation from a hearing instrument
    /// </summary>
    public class GetLicenseInfoWACPCfm : WACPMessage
    {
        public GetLicenseInfoWACPCfm()
            : base(WACPCommand.E_WACP_GETLICENSEINFO_CFM)
        {
            Readers.Add((buffer) =>
            {
                // First throws on an empty buffer, so the counter byte must be present.
                this.TransactionCounter = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.LicenseStatus = buffer.First();
                return buffer.Skip(1).ToList();
            });

            Readers.Add((buffer) =>
            {
                // Multi-byte fields are stored reversed: wire bytes 01 02 through 0A give a RILID
                // running 0A down to 01. A short buffer yields a shorter array rather than an
                // error, and PeerDSN and PeerMAC below are read the same way.
                this.RILID = buffer.Take(10).Reverse().ToArray();
                return buffer.Skip(10).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.PeerDSN = buffer.Take(10).Reverse().ToArray();
                return buffer.Skip(10).ToList();
            });

            Readers.Add((buffer) =>
            {
                this.PeerMAC = buffer.Take(6).Reverse().ToArray();
                return buffer.Skip(6).ToList();
            });
        }

        public byte TransactionCounter { get; private set; }

        public byte LicenseStatus { get; private set; }


        public byte[] RILID { get; private set; }

        public byte[] PeerDSN { get; private set; }

        public byte[] PeerMAC { get; private set; }

        public override string ToString()
        {
            // The transaction counter is printed in decimal and the license status in hex with a
            // 0x prefix, both after the base text.
            return base.ToString() + string.Format(CultureInfo.InvariantCulture, "TransactionCounter {0}, LicenseStatus 0x{1:X}, RILID 0x{2:X10}, PeerDSN 0x{3:X10}, PeerMac 0x{4:X6}"
                , TransactionCounter, LicenseStatus, RILID , PeerDSN, PeerMAC);
        }
    }
}
