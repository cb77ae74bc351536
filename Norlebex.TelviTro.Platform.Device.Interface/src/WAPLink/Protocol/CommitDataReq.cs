//==================================================================================
// Source: WAP_PAN_Config_d001_0019_0010_v1.00.xls March-1st-2011
//==================================================================================

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Builds a two-byte configuration request that asks the destination to commit a flash
    /// partition. The payload is the command byte, then the partition byte.
    /// </summary>
    public class CommitDataReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            PartitionType,
        }

        private enum FieldSize : short
        {
            Command = 1,
            PartitionType = 1,
        }
        #endregion

        /// <summary>
        /// Header.Length of 2 matches the payload: one command byte plus one partition byte. The
        /// enum value is cast to a byte, so only its low eight bits reach the packet.
        /// </summary>
        public CommitDataReq(HidDevice dev, uint dest, FlashPartitionType type)
            : base(dev, ProtocolType.Configuration, dest)
        {
            Command = ConfigurationCommand.CommitDataReq;
            Header.Length = 2;
            PartitionType = (byte)type;
        }

        public ConfigurationCommand Command
        {
            get { return (ConfigurationCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        /// <summary>
        /// Private, so the partition can only be set through the constructor.
        /// </summary>
        private byte PartitionType
        {
            get { return GetInt8U((short)FieldOffset.PartitionType); }
            set { SetInt8U((short)FieldOffset.PartitionType, value); }
        }
    }
}
