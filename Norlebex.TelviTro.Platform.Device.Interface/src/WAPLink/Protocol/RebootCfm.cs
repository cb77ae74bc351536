/*
 * Parses two command-protocol confirmations, one for a reboot and one for a reboot in a mode, that
 * share the same two-byte payload of a command byte and a status byte. They differ only in the
 * command code their IsValid expects, and both require status 1. Each wraps received bytes passed
 * to the base packet with a CRC flag and holds no other state.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class RebootCfm : Packet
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

        /// <summary>
        /// Passes the received bytes and the CRC flag straight to the base and adds no checks of
        /// its own.
        /// </summary>
        public RebootCfm(byte[] data, bool crcCheck) : base(data, crcCheck)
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

        /// <summary>
        /// All four conditions must hold, so a well-formed RebootCfm with any status other than 1
        /// reads as invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.Command &&
                    Command == CommandCommand.RebootCfm &&
                    Status == 1;
            }
        }
    }

    public class RebootInModeCfm : Packet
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

        public RebootInModeCfm(byte[] data, bool crcCheck)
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

        /// <summary>
        /// Uses the same rules as RebootCfm.IsValid, except that the command must be
        /// RebootInModeCfm, so neither confirmation passes the other's check.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.Command &&
                    Command == CommandCommand.RebootInModeCfm &&
                    Status == 1;
            }
        }
    }
}
