/*
 * Holds license values named like the license-information confirmation fields, as settable
 * properties; array lengths are not checked.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
    [Serializable]
    public class RogerLicenseInfo
    {
        public byte TransactionCounter { get; set; }
        public byte LicenseStatus { get; set; }
        public Byte[] RILID { get; set; }
        public Byte[] PeerDSN { get; set; }
        public Byte[] PeerMacAddress { get; set; }
    }
}
