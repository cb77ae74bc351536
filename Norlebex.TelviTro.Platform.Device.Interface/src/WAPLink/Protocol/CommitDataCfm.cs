//==================================================================================
// Source: WAP_PAN_Config_d001_0019_0010_v1.00.xls March-1st-2011
//==================================================================================

using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Parses a configuration-protocol confirmation whose payload is a command byte followed by a
    /// status byte. The received bytes and the CRC flag go straight to the base packet.
    /// </summary>
    public class CommitDataCfm : Packet
    {
        #region FieldOffset & FieldSize
        /// <summary>
        /// Each member's implicit value is the previous one plus one, so the declaration order
        /// fixes the byte layout: Status sits at Offset.Header + 1.
        /// </summary>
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

        public CommitDataCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
        }

        public ConfigurationCommand Command
        {
            get { return (ConfigurationCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        /// <summary>
        /// Requires status 1 on top of a matching type and command, so a confirmation carrying any
        /// other status is reported invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && Header.Type == ProtocolType.Configuration &&
                    Command == ConfigurationCommand.CommitDataCfm && Status == 1;
            }
        }
        /// <summary>
        /// Runs the same checks as IsValid without the status test. This lets a caller tell a
        /// well-formed confirmation with a non-1 status apart from a malformed packet.
        /// </summary>
        public bool IsBaseValid
        {
            get
            {
                return base.IsValid && Header.Type == ProtocolType.Configuration &&
                    Command == ConfigurationCommand.CommitDataCfm;
            }
        }
    }
}
