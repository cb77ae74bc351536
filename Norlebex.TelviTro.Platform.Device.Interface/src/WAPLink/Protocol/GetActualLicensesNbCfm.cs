//==================================================================================
// Source:WAP_LTR_d000_0016_0010_v0.02.xls May-9th-2011
//==================================================================================

using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Wraps a received license-transfer confirmation carrying a command byte and, right after it,
    /// a one-byte license count.
    /// </summary>
    public class GetActualLicensesNbCfm : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            /// <summary>
            /// Implicitly Offset.Header + 1. Being a single byte, the count read here ranges from 0
            /// to 255.
            /// </summary>
            NbOfLicenses,
        }

        private enum FieldSize : short
        {
            Command = 1,
            NbOfLicenses = 1,
        }
        #endregion

        public GetActualLicensesNbCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
            Command = RogerLicenseTransferControlCommand.GetActualNbOfLicensesCfm;
            Header.Length = 2;
        }

        public RogerLicenseTransferControlCommand Command
        {
            get { return (RogerLicenseTransferControlCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte NbOfLicenses
        {
            get { return GetInt8U((short)FieldOffset.NbOfLicenses); }
            set { SetInt8U((short)FieldOffset.NbOfLicenses, value); }
        }

        /// <summary>
        /// This layout has no status byte, so validity needs only the base checks, the
        /// RogerLicenseTransfer type and the GetActualNbOfLicensesCfm command. NbOfLicenses is
        /// accepted whatever its value.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.RogerLicenseTransfer &&
                    Command == RogerLicenseTransferControlCommand.GetActualNbOfLicensesCfm;
            }
        }

    }
}
