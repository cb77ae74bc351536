//==================================================================================
// Source: WAP_PAN_Monitoring_d001_0020_0010_v1.01.xls March-21st-2012
//==================================================================================

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a file-system request whose payload is only the EraseMonitoringReq command byte.
    /// </summary>
    public class EraseMonitoringReq : Packet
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
        /// Header.Length is 1 because the payload is the single command byte at Offset.Header. The
        /// base constructor fixes the protocol type to FileSystem and addresses the packet to dest.
        /// </summary>
        public EraseMonitoringReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.FileSystem, dest)
        {
            Command = FileSystemCommand.EraseMonitoringReq;
            Header.Length = 1;
        }

        /// <summary>
        /// Stored as one byte, so the enum value is cast to a byte on write.
        /// </summary>
        public FileSystemCommand Command
        {
            get { return (FileSystemCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }
    }
}
