/*
 * Reads an accessory-information confirmation from a received byte buffer. Each property reads or
 * writes a fixed offset just past the packet header. IsValid checks that the buffer is a
 * successful confirmation of this kind, and GetAccessoryInfo copies the fields into an
 * AccessoryInfo. Values are read from the buffer on each access and are not cached.
 */
using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol
{
    public class AccessoryInfoCfm : Packet
    {
        /// <summary>
        /// Each offset is the previous offset plus the previous field's FieldSize, so the payload
        /// is 30 bytes; resizing or inserting a field means shifting every later offset. For
        /// example, InternalId at 9 plus 4 bytes puts DeviceSerialNumber at 13.
        /// </summary>
        private enum FieldOffset : short
        {
            Command = PACKET_HEADER_SIZE + 0,
            Status = PACKET_HEADER_SIZE + 1,
            AccessoryType = PACKET_HEADER_SIZE + 2,
            VersionMajor = PACKET_HEADER_SIZE + 3,
            VersionIntermediate = PACKET_HEADER_SIZE + 4,
            VersionMinor = PACKET_HEADER_SIZE + 5,
            VersionDev = PACKET_HEADER_SIZE + 6,
            DeviceType = PACKET_HEADER_SIZE + 7,
            InternalId = PACKET_HEADER_SIZE + 9,
            DeviceSerialNumber = PACKET_HEADER_SIZE + 13,
            VersionCommonLayout = PACKET_HEADER_SIZE + 29,
        }

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            AccessoryType = 1,
            VersionMajor = 1,
            VersionIntermediate = 1,
            VersionMinor = 1,
            VersionDev = 1,
            DeviceType = 2,
            InternalId = 4,
            DeviceSerialNumber = 16,
            VersionCommonLayout = 1,
        }

        /// <summary>
        /// Passes false as the second base argument, the flag that the other confirmation
        /// constructors name crcCheck.
        /// </summary>
        public AccessoryInfoCfm(byte[] data)
            : base(data, false)
        {
        }

        public ControlCommand Command
        {
            get { return (ControlCommand)GetInt8U((uint)FieldOffset.Command); }
            set { SetInt8U((uint)FieldOffset.Command, (Byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((uint)FieldOffset.Status); }
            set { SetInt8U((uint)FieldOffset.Status, value); }
        }

        public byte AccessoryType
        {
            get { return GetInt8U((uint)FieldOffset.AccessoryType); }
            set { SetInt8U((uint)FieldOffset.AccessoryType, value); }
        }

        public byte VersionMajor
        {
            get { return GetInt8U((uint)FieldOffset.VersionMajor); }
            set { SetInt8U((uint)FieldOffset.VersionMajor, value); }
        }

        public byte VersionIntermediate
        {
            get { return GetInt8U((uint)FieldOffset.VersionIntermediate); }
            set { SetInt8U((uint)FieldOffset.VersionIntermediate, value); }
        }

        public byte VersionMinor
        {
            get { return GetInt8U((uint)FieldOffset.VersionMinor); }
            set { SetInt8U((uint)FieldOffset.VersionMinor, value); }
        }

        public byte VersionDev
        {
            get { return GetInt8U((uint)FieldOffset.VersionDev); }
            set { SetInt8U((uint)FieldOffset.VersionDev, value); }
        }

        public byte VersionCommonLayout
        {
            get { return GetInt8U((uint)FieldOffset.VersionCommonLayout); }
            set { SetInt8U((uint)FieldOffset.VersionCommonLayout, value); }
        }

        public ushort DeviceType
        {
            get { return GetInt16U((uint)FieldOffset.DeviceType); }
            set { SetInt16U((uint)FieldOffset.DeviceType, value); }
        }

        public uint InternalId
        {
            get { return GetInt32U((uint)FieldOffset.InternalId); }
            set { SetInt32U((uint)FieldOffset.InternalId, value); }
        }

        /// <summary>
        /// Copies the 16 serial bytes, cuts them at the first zero byte, decodes the rest as ASCII
        /// and trims surrounding whitespace; if there is no zero byte, all 16 are used. For
        /// example, "SN42 " followed by zeros gives "SN42". There is no setter.
        /// </summary>
        public string DeviceSerialNumber
        {
            get
            {
                byte[] field = new byte[(int)FieldSize.DeviceSerialNumber];
                GetBytes((uint)FieldOffset.DeviceSerialNumber, field);

                int i = 0;
                for (; i < field.Length; i++)
                { if (field[i] == 0) { break; } }

                return System.Text.Encoding.ASCII.GetString(field, 0, i).Trim();
            }
        }


        /// <summary>
        /// Indicates whether this Packet is valid.
        /// </summary>
        public override bool IsValid
        {
            // Status must be exactly 1; any other status makes the packet invalid even when the
            // header type and the command both match.
            get
            {
                return base.IsValid &&
                Header.Type == ProtocolType.Control &&
                Command == ControlCommand.AccessoryInfoCfm &&
                Status == 1;
            }
        }

        /// <summary>
        /// Returns accessory information
        /// </summary>
        /// <returns>Accessory info data</returns>
        public AccessoryInfo GetAccessoryInfo()
        {
            // Reads every field from the buffer at call time and passes them in the constructor's
            // order; it does not consult IsValid itself.
            return new AccessoryInfo(AccessoryType, VersionMajor, VersionIntermediate, VersionMinor, 
                VersionDev, DeviceType, InternalId, DeviceSerialNumber, VersionCommonLayout);
        }
    }
}
