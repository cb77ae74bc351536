/*
 * Wraps a received report as a Bluetooth confirmation. Command and Status are read through
 * Packet's shifted accessors. The packet counts as valid only when the header, type, command and a
 * zero status all match.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol
{
    public class BluetoothCfm : Packet
    {
        public BluetoothCfm(byte[] data) : base(data)
        {
        }

        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            Para1 = 4,
            Message = 8,
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            Para1 = 4,
        };

        public static int MessageOffset
        {
            get
            {
                // Adds 1 because index 0 of the report holds the report ID, so logical offset 8
                // becomes array index 9. Callers get a raw array index here, not a logical offset.
                return (int)FieldOffset.Message + 1;
            }
        }

        public DownloadCommand Command
        {
            get
            {
                // An unknown byte casts to an undefined DownloadCommand value without throwing, so
                // it simply fails the IsValid comparison.
                return (DownloadCommand)GetInt8U((int)FieldOffset.Command);
            }

            set
            {
                SetInt8U((int)FieldOffset.Command, (byte)value);
            }
        }

        public byte Status
        {
            get
            {
                return GetInt8U((int)FieldOffset.Status);
            }

            set
            {
                SetInt8U((int)FieldOffset.Status, value);
            }
        }

        public override bool IsValid
        {
            get
            {
                // The base check comes first and && short-circuits, so a null array never reaches
                // the field reads below.
                return base.IsValid &&
                    Type == ProtocolType.Download &&
                    Command == DownloadCommand.BluetoothCfm &&
                    Status == 0x00;
            }
        }
    }
}
