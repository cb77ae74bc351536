/*
 * Reads the confirmation of a license removal: command at offset 16 and status at 17, under the
 * RogerLicenseTransfer protocol type.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    using System;

    public class RemoveLicenseCfm : Packet
    {
        /// <summary>
        /// IsValid compares Status with the literal 1, which is LicenseRemovalSucceeded. Codes 0x00
        /// and 0x02 make IsValid false.
        /// </summary>
        public enum StatusValues : byte
        {
            LicenseRemovalNotPossibleAtThatMoment = 0x00,
            LicenseRemovalSucceeded = 0x01,
            LicenseRemovalMismatchBeetweenReqAmountAndActualNbOfLicenses = 0x02,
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
        /// After the base constructor has taken the data, this writes the RemoveLicenseCfm command
        /// into byte 16 and sets header length 2 for the command and status bytes.
        /// </summary>
        public RemoveLicenseCfm( byte[] data, bool crcCheck )
            : base(data, crcCheck)
        {
            this.Command = RogerLicenseTransferControlCommand.RemoveLicenseCfm;
            this.Header.Length = 2;
        }

        public RogerLicenseTransferControlCommand Command
        {
            get
            { return (RogerLicenseTransferControlCommand) this.GetInt8U( (int) FieldOffset.Command ); }

            set
            { this.SetInt8U( (int) FieldOffset.Command, (byte) value ); }
        }

        public byte Status
        {
            get
            { return this.GetInt8U( (int) FieldOffset.Status ); }

            set
            { this.SetInt8U( (int) FieldOffset.Status, value ); }
        }

        public override bool IsValid
        {
            get
            {
                return (base.IsValid && this.Header.Type == ProtocolType.RogerLicenseTransfer && this.Command == RogerLicenseTransferControlCommand.RemoveLicenseCfm && this.Status == 1);
            }
        }
    }
}
