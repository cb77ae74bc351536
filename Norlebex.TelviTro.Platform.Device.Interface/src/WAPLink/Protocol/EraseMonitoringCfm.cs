//==================================================================================
// Source: WAP_PAN_Monitoring_d001_0020_0010_v1.01.xls March-21st-2012
//==================================================================================

using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Wraps a received file-system confirmation for a monitoring erase: a command byte at
    /// Offset.Header and a status byte right after it.
    /// </summary>
    public class EraseMonitoringCfm : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Status,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
        }
        #endregion

        public EraseMonitoringCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
        }

        /// <summary>
        /// Reads the raw byte and casts it. A byte with no matching FileSystemCommand member still
        /// casts and simply fails the IsValid comparison.
        /// </summary>
        public FileSystemCommand Command
        {
            get { return (FileSystemCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        /// <summary>
        /// Holds only for a file-system packet that passes the base checks, carries the
        /// EraseMonitoringCfm command and reports status 1. Any other status byte makes the whole
        /// confirmation invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.FileSystem &&
                    Command == FileSystemCommand.EraseMonitoringCfm &&
                    Status == 1;
            }
        }
    }
}
