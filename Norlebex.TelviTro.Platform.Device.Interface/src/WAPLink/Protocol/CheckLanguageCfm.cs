/*
 * Wraps a received language-check confirmation buffer. It exposes the status, an existence byte
 * and three 16-bit fields, each read from a fixed offset after the packet header. Every property
 * reads or writes the buffer directly on each access.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class CheckLanguageCfm : Packet
    {
        /// <summary>
        /// The payload is 9 bytes: three single-byte fields, then three 2-byte fields packed back
        /// to back. For example, FsLayout starts at 5 and ends at 6, and LangRevision starts at 7.
        /// </summary>
        private enum FieldOffset : short
        {
            Command            = PACKET_HEADER_SIZE + 0,
            Status             = PACKET_HEADER_SIZE + 1,
            Exists             = PACKET_HEADER_SIZE + 2,
            FsVersion          = PACKET_HEADER_SIZE + 3,
            FsLayout           = PACKET_HEADER_SIZE + 5,
            LangRevision       = PACKET_HEADER_SIZE + 7,
        }

        private enum FieldSize : short
        {
            Command            = 1,
            Status             = 1,
            Exists             = 1,
            FsVersion          = 2,
            FsLayout           = 2,
            LangRevision       = 2,
        }

        /// <summary>
        /// Passes false as the second base argument, the same as AccessoryInfoCfm does.
        /// </summary>
        public CheckLanguageCfm(byte[] data)
            : base(data,false)
        {
        }

        public byte Status
        {
            get { return GetInt8U((uint)FieldOffset.Status); }
            set { SetInt8U((uint)FieldOffset.Status, value); }
        }

        public ControlCommand Command
        {
            get { return (ControlCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }

        /// <summary>
        /// Returned as the raw byte; no value is mapped to true or false here.
        /// </summary>
        public byte Exists
        {
            get { return GetInt8U((uint)FieldOffset.Exists); }
            set { SetInt8U((uint)FieldOffset.Exists, value); }
        }

        public ushort FsVersion
        {
            get { return GetInt16U((uint)FieldOffset.FsVersion); }
            set { SetInt16U((uint)FieldOffset.FsVersion, value); }
        }

        public ushort FsLayout
        {
            get { return GetInt16U((uint)FieldOffset.FsLayout); }
            set { SetInt16U((uint)FieldOffset.FsLayout, value); }
        }

        public ushort LangRevision
        {
            get { return GetInt16U((uint)FieldOffset.LangRevision); }
            set { SetInt16U((uint)FieldOffset.LangRevision, value); }
        }
    }
}
