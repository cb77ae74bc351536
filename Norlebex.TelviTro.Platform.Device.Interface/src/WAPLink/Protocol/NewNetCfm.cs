/*
 * Pairs a command-protocol request for a new network with the confirmation that answers it.
 * NewNetReq writes its command byte at Offset.Header and exposes a four-byte network id after it.
 * NewNetCfm reads a command byte, a status byte and then a four-byte network id from a received
 * packet. The two classes share no state; they only agree on the command codes.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class NewNetReq : Packet
    {
        #region FieldOffset & FieldSize
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            NetworkId,
        }

        private enum FieldSize : short
        {
            Command = 1,
            NetworkId = 4,
        }
        #endregion

        public NewNetReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Command, dest)
        {
            Command = CommandCommand.NewNetReq;
            Header.Length = 1;
        }

        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public UInt32 NetworkId
        {
            get { return GetInt32U((short)FieldOffset.NetworkId); }
            set { SetInt32U((short)FieldOffset.NetworkId, value); }
        }
    }

    public class NewNetCfm : Packet
    {
        #region FieldOffset & FieldSize
        /// <summary>
        /// Status takes Offset.Header + 1, and the network id starts at Offset.Header + 2, spanning
        /// four bytes through Offset.Header + 5.
        /// </summary>
        private enum FieldOffset : short
        {
            Command = Offset.Header,
            Status,
            NetworId,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            NetworId = 4,
        }
        #endregion

        public NewNetCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
        }

        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        public UInt32 NetworkId
        {
            get { return GetInt32U((short)FieldOffset.NetworId); }
            set { SetInt32U((short)FieldOffset.NetworId, value); }
        }

        /// <summary>
        /// Checks only the type and the command. Status is readable, but any value, including one
        /// other than 1, still counts as valid, so a caller that needs success must test Status
        /// itself.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && Header.Type == ProtocolType.Command && Command == CommandCommand.NewNetCfm;
            }
        }
    }
}
