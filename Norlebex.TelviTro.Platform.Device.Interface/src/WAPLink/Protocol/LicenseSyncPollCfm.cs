/*
 * Reads the reply to a license sync poll with the same layout as LicenseSyncCfm: command at offset
 * 16, status at 17 and a 16-byte ASCII product name at 18. IsHeaderValid requires the
 * LicenseSyncPollCfm command instead, and each predicate pairs it with one status code. IsValid is
 * true for success (0x00) or still-waiting (0x03), and IsSynchronizationOngoing separates the
 * waiting case from success. A false IsValid means a failure code or a header that fails the
 * checks.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using System;

    /// <summary>
    /// Confirmation the status of the sync.
    /// </summary>
    public class LicenseSyncPollCfm : Packet
    {
        /// <summary>
        /// Code 0x04 has the same value as in LicenseSyncCfm under a different name, and only
        /// IsSyncFailedBecauseTxHasNoRadioStarted tests it.
        /// </summary>
        public enum StatusValues : byte
        {
            LicenseSyncSuccess = 0x00,
            LicenseSyncFailedDeviceIsIncompatible = 0x01,
            LicenseSyncFailedNoDeviceFound = 0x02,
            LicenseSyncWaitNeedsPolling = 0x03,
            LicenseSyncFailedTXHasNoRadioStarted = 0x04,
        }

        private enum FieldOffset : short
        {
            Command = 16,
            Status = 17,
            ProductName = 18,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            ProductName = 16,
        }

        /// <summary>
        /// Stamps the LicenseSyncPollCfm command into byte 16 and sets the header length to 3 on
        /// the received packet.
        /// </summary>
        public LicenseSyncPollCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
            this.Command = RogerLicenseTransferControlCommand.LicenseSyncPollCfm;
            this.Header.Length = 3;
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

        public string ProductName
        {
            get
            {
                // The buffer is sized to the whole 16-byte field, so any zero bytes decode to '\0'
                // characters, which the getter does not trim.
                byte[] result = new byte[(int) FieldSize.ProductName];
                this.GetBytes((int) FieldOffset.ProductName, result);
                return System.Text.Encoding.ASCII.GetString(result);
            }

            set
            {
                // ASCII encoding maps each non-ASCII character to '?', and all encoded bytes are
                // written from offset 18 without padding to 16.
                byte[] result = System.Text.Encoding.ASCII.GetBytes(value);
                this.SetBytes((int) FieldOffset.ProductName, result);
            }
        }

        public override bool IsValid
        {
            // Example: a valid header with status 0x04 fails both clauses, so IsValid is false
            // while IsSyncFailedBecauseTxHasNoRadioStarted is true.
            get { return (this.IsHeaderValid
                          && this.Status == (byte) StatusValues.LicenseSyncSuccess) || this.IsSynchronizationOngoing; }
        }

        public bool IsHeaderValid
        {
            get { return (base.IsValid
                          && this.Header.Type == ProtocolType.RogerLicenseTransfer
                          && this.Command == RogerLicenseTransferControlCommand.LicenseSyncPollCfm); }
        }

        public bool IsSynchronizationOngoing
        {
            get { return (this.IsHeaderValid && this.Status == (byte) StatusValues.LicenseSyncWaitNeedsPolling); }
        }

        public bool IsSyncASuccess
        {
            get { return (this.IsHeaderValid && this.Status == (byte) StatusValues.LicenseSyncSuccess); }
        }

        public bool IsSyncFailedForCompatibilityReasons
        {
            get { return (this.IsHeaderValid && this.Status == (byte) StatusValues.LicenseSyncFailedDeviceIsIncompatible); }
        }

        public bool IsSyncFailedBecauseOfNoDeviceFound
        {
            get { return (this.IsHeaderValid && this.Status == (byte) StatusValues.LicenseSyncFailedNoDeviceFound); }
        }

        public bool IsSyncFailedBecauseTxHasNoRadioStarted
        {
            get { return (this.IsHeaderValid && this.Status == (byte) StatusValues.LicenseSyncFailedTXHasNoRadioStarted); }
        }
    }
}
