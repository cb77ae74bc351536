/*
 * Parses a Helios bootloader version confirmation from a received report. Fields are read at fixed
 * positions in order: command, status, three one-byte version parts, then a 32-bit device type and
 * a 32-bit device UID. IsValid should be checked before the values are used.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios;
using System.Runtime.InteropServices;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios
{
    [Guid("309B1276-F513-4D6D-8C54-C22DE13B3904")]
    public class GetVersionCfm : HeliosPacket
    {
        enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Version = 1,
            Revision = 1,
            MinorRevision = 1,
            DeviceType = 4,
            DeviceUID = 4
        }

        private enum FieldOffset : short
        {
            /// <summary>
            /// Each offset is the previous offset plus the previous field's size: Command 0, Status
            /// 1, Version 2, Revision 3, MinorRevision 4, DeviceType 5 and DeviceUID 9.
            /// HeliosPacket adds one for the report ID, so DeviceUID occupies report bytes 10 to
            /// 13.
            /// </summary>
            Command = 0,
            Status = Command + (short)FieldSize.Command,
            Version = Status + (short)FieldSize.Status,
            Revision = Version + (short)FieldSize.Version,
            MinorRevision = Revision + (short)FieldSize.Revision,
            DeviceType = MinorRevision + (short)FieldSize.MinorRevision,
            DeviceUID = DeviceType + (short)FieldSize.DeviceType
        }

        /// <summary>
        /// Wraps the received array as it is. A report shorter than 14 bytes makes the DeviceUID
        /// getter throw IndexOutOfRangeException.
        /// </summary>
        public GetVersionCfm(byte[] data)
            : base(data) { }

        public BootloaderCommand Command
        {
            get { return (BootloaderCommand)GetInt8U((short)FieldOffset.Command); }
            set { SetInt8U((short)FieldOffset.Command, (byte)value); }
        }

        public byte Status
        {
            get { return GetInt8U((short)FieldOffset.Status); }
            set { SetInt8U((short)FieldOffset.Status, value); }
        }

        public byte Version
        {
            get { return GetInt8U((short)FieldOffset.Version); }
            set { SetInt8U((short)FieldOffset.Version, value); }
        }

        public byte Revision
        {
            get { return GetInt8U((short)FieldOffset.Revision); }
            set { SetInt8U((short)FieldOffset.Revision, value); }
        }

        public byte MinorRevision
        {
            get { return GetInt8U((short)FieldOffset.MinorRevision); }
            set { SetInt8U((short)FieldOffset.MinorRevision, value); }
        }

        public uint DeviceType
        {
            get { return GetInt32U((short)FieldOffset.DeviceType); }
            set { SetInt32U((short)FieldOffset.DeviceType, value); }
        }

        public uint DeviceUID
        {
            get { return GetInt32U((short)FieldOffset.DeviceUID); }
            set { SetInt32U((short)FieldOffset.DeviceUID, value); }
        }

        public override bool IsValid
        {
            // The base null check runs first, so a null report yields false instead of throwing. A
            // different command byte or any non-zero status also yields false.
            get { return base.IsValid && Command == BootloaderCommand.GetVersionCfm && Status == 0; }
        }
    }
}
