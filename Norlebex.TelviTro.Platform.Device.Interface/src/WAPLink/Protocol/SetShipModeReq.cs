/*
 * Defines the command-protocol request that sets ship mode and the confirmation it gets back.
 * SetShipModeReq fills a one-byte payload holding just the command. SetShipModeCfm reads a command
 * byte and a status byte from received data and treats the reply as valid only when the status is
 * 1.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class SetShipModeReq : Packet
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
        /// Header.Length 1 matches the lone command byte. The base constructor supplies the Command
        /// protocol type and the destination.
        /// </summary>
        public SetShipModeReq(HidDevice dev, uint dest)
            : base(dev, ProtocolType.Command, dest)
        {
            Command = CommandCommand.SetShipModeReq;
            Header.Length = 1;
        }

        public CommandCommand Command
        {
            get { return (CommandCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }
    }

    public class SetShipModeCfm : Packet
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

        public SetShipModeCfm(byte[] data, bool crcCheck)
            : base(data, crcCheck)
        {
        }

        /// <summary>
        /// Cast from the stored byte and compared in IsValid against SetShipModeCfm.
        /// </summary>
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
        /// Fails on any status other than 1, even when the type and command match.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid &&
                    Header.Type == ProtocolType.Command &&
                    Command == CommandCommand.SetShipModeCfm &&
                    Status == 1;
            }
        }
    }
}
