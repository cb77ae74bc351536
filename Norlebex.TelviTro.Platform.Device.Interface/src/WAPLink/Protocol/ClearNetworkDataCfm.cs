using System;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    /// <summary>
    /// Confirmation message for clearing network data on device.
    /// </summary>
    public class ClearNetworkDataCfm : Packet
    {
        private enum FieldOffset : short
        {
            Command     = PACKET_HEADER_SIZE + 0,
            /// <summary>
            /// Parsed but not checked by IsValid, so a failure status still counts as valid.
            /// </summary>
            Status    = PACKET_HEADER_SIZE + 1,
        }

        private enum FieldSize : short
        {
            Command     = 1,
            Status    = 1,
        }

        /// <summary>
        /// Initialize command from raw data.
        /// This is the constructor used by packet reader to parse incoming data.
        /// </summary>
        /// <param name="data">packet raw data</param>
        /// <param name="crcCheck">true=compare calculated CRC with packet</param>
        public ClearNetworkDataCfm(byte[] data, bool crcCheck) : base(data, crcCheck)
        {
        }

        /// <summary>
        /// Get and set command field.
        /// </summary>
        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }

        /// <summary>
        /// Get and set status field.
        /// </summary>
        public byte Status
        {
            get { return GetInt8U((uint)FieldOffset.Status); }
            set { SetInt8U((uint)FieldOffset.Status, value); }
        }

        /// <summary>
        /// Indicates whether this Packet is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Unlike the display replies, the status is not required to equal 1.
                return base.IsValid && 
                Header.Type == ProtocolType.Command &&
                Command == CommandCommand.ClearNetworkDataCfm;
            }
        }
    }
}
