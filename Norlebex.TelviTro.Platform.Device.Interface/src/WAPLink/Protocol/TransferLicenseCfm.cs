/*
 * Reads the confirmation of a license transfer: command at offset 16 and status at 17.
 * IsHeaderValid checks base validity, the RogerLicenseTransfer type and the TransferLicenseCfm
 * command, and each predicate pairs it with one StatusValues code. IsValid is the OR of all six
 * predicates, so it means a well-formed reply with a known status, not a successful transfer.
 * Success or progress is read from IsTransferASuccess or IsTransferOngoing.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class TransferLicenseCfm : Packet
    {
        public enum StatusValues: byte
        {
            LicenseTransferNotPossibleAtThatMoment = 0x00,
            LicenseTransferIsASuccess = 0x01,
            LicenseTransferNoHIpresent = 0x02,
            LicenseTransferNoLicenseInTX = 0x03,
            LicenseTransferStalledBadStatus = 0x04,
            LicenseTransferIsOngoing = 0x05
        }

        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
        }

        /// <summary>
        /// After the base constructor has taken the data, this writes the TransferLicenseCfm
        /// command into byte 16 and sets header length 2.
        /// </summary>
        public TransferLicenseCfm(byte[] data, bool crcCheck) : base(data, crcCheck)
        {
            this.Command = RogerLicenseTransferControlCommand.TransferLicenseCfm;
            this.Header.Length = 2;
        }

        public RogerLicenseTransferControlCommand Command
        {
            get
            { return (RogerLicenseTransferControlCommand) this.GetInt8U((int) FieldOffset.Command); }

            set
            { this.SetInt8U((int) FieldOffset.Command, (byte) value); }
        }

        public byte Status
        {
            get
            { return this.GetInt8U((int) FieldOffset.Status); }

            set
            { this.SetInt8U((int) FieldOffset.Status, value); }
        }

        public override bool IsValid
        {
            get
            {
                // Example: status 0x03 with a valid header makes IsTransferNotPossibleNoLicense
                // true, and so IsValid is true. Status 0x06, or a header that fails the checks,
                // leaves every predicate and IsValid false.
                return this.IsTransferASuccess || this.IsTransferOngoing || this.IsTransferNotPossibleStalled
                       || this.IsTransferNotPossibleNoLicense || this.IsTransferNotPossibleNoHearinAid
                      || this.IsTransferNotPossibleAtTheMoment;
            }
        }

        public bool IsHeaderValid
        {
            get
            { return (base.IsValid
                          && this.Header.Type == ProtocolType.RogerLicenseTransfer
                          && this.Command == RogerLicenseTransferControlCommand.TransferLicenseCfm); }
        }

        public bool IsTransferASuccess
        {
            // Status 0x01 means success here, while LicenseSyncCfm uses 0x00 for success; each
            // confirmation has its own codes.
            get { return IsHeaderValid && Status == (byte) StatusValues.LicenseTransferIsASuccess; }
        }

        public bool IsTransferOngoing
        {
            get { return IsHeaderValid && this.Status == (byte) StatusValues.LicenseTransferIsOngoing; }
        }

        public bool IsTransferNotPossibleStalled
        {
            get { return IsHeaderValid && this.Status == (byte) StatusValues.LicenseTransferStalledBadStatus; }
        }

        public bool IsTransferNotPossibleNoLicense
        {
            get { return IsHeaderValid && this.Status == (byte) StatusValues.LicenseTransferNoLicenseInTX; }
        }

        public bool IsTransferNotPossibleNoHearinAid
        {
            get { return IsHeaderValid && this.Status == (byte) StatusValues.LicenseTransferNoHIpresent; }
        }

        public bool IsTransferNotPossibleAtTheMoment
        {
            get { return IsHeaderValid && this.Status == (byte) StatusValues.LicenseTransferNotPossibleAtThatMoment; }
        }
    }
}
