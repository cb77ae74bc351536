/*
 * Builds a request to remove a given number of licenses from the destination device, using
 * protocol type RogerLicense.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using HID;

    public class RemoveLicenseReq : Packet
    {
        private enum FieldOffset : short
        {
            Command = 16,
            NbOfLicenses = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            NbOfLicenses = 1,
        }

        /// <summary>
        /// Sets the command, then the count byte at offset 17, then header length 2 for those two
        /// bytes. Because the count is one byte, a request covers 0 to 255 licenses.
        /// </summary>
        public RemoveLicenseReq( HidDevice dev, uint dest, byte nNbOfLicenses )
            : base(dev, ProtocolType.RogerLicense, dest)
        {
            this.Command = RogerLicenseTransferControlCommand.RemoveLicenseReq;
            this.NbOfLicenses = nNbOfLicenses;
            this.Header.Length = 2;
        }

        public RogerLicenseTransferControlCommand Command
        {
            get
            { return (RogerLicenseTransferControlCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte NbOfLicenses
        {
            get
            { return this.GetInt8U( (int) FieldOffset.NbOfLicenses ); }

            set
            { this.SetInt8U( (int) FieldOffset.NbOfLicenses, value ); }
        }
    }
}
