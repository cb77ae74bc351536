//==================================================================================
// Source:WAP_LTR_d000_0016_0010_v0.02.xls May-9th-2011
//==================================================================================

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a license-transfer request whose one-byte payload is the GetActualNbOfLicensesReq
    /// command. The matching reply layout is parsed by GetActualLicensesNbCfm.
    /// </summary>
    public class GetActualLicensesNbReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
        }

        private enum FieldSize : short
        {
            Command = 1,
        }
        #endregion

        /// <summary>
        /// The base constructor fixes the protocol type to RogerLicenseTransfer. Header.Length 1
        /// counts just the command byte written at Offset.Header.
        /// </summary>
        public GetActualLicensesNbReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.RogerLicenseTransfer, dest)
        {
            Command = RogerLicenseTransferControlCommand.GetActualNbOfLicensesReq;
            Header.Length = 1;
        }

        /// <summary>
        /// The enum value is cast to one byte on write and cast back on read.
        /// </summary>
        public RogerLicenseTransferControlCommand Command
        {
            get { return (RogerLicenseTransferControlCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }
    }
}
