// Stand-in for an ARM9/WAPLink USB accessory (by default the Audio Dongle of the firmware database): its
// flash, configuration items, error log, Bluetooth chip, and its two USB faces, the WAPLink application and the
// ARM9 bootloader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Channels;
using ProtoBuf;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class Arm9Accessory : WapLinkAccessory
    {
        #region Flash layout (as ARM9BootloaderDevice addresses it)

        internal const uint ProgramStart = 0x0010000;
        internal const uint ProgramEnd = 0x019FFFF;
        internal const uint DatabaseStart = 0x07C0000;
        internal const uint DatabaseEnd = 0x07DFFFF;
        internal const uint ProtectedDataStart = 0x07E0000;
        internal const uint ErrorLogStart = 0x0750000;
        internal const uint ErrorLogEnd = 0x075FFFF;
        internal const uint ErrorLogRecordSize = 32;

        /// <summary>
        /// Protected data of the Dynamic SoundField Link bootloader: a magic word, then the internal id.
        /// </summary>
        internal const uint DynSLProtectedDataStart = 0x0BE00;
        internal const uint DynSLProtectedDataMagic = 0x4C534E44;

        #endregion

        /// <summary>
        /// Items kept in the database area of the flash: erasing that area clears them.
        /// </summary>
        private readonly ushort[] databaseItems;
        private readonly SimulatedFlash flash = new SimulatedFlash();
        private readonly IDictionary<ushort, byte[]> blankItems = new Dictionary<ushort, byte[]>();

        /// <summary>
        /// An Audio Dongle (accessory type 77, USB product 0x0108, bootloader 0x0F00) with layout 1,
        /// hardware 2.1 and the application image of the given firmware version in its flash.
        /// </summary>
        public static Arm9Accessory AudioDongle(uint internalId, string serialNumber, string firmwareVersion, string clientName, string clientFirstName)
        {
            Arm9Accessory accessory = new Arm9Accessory(77, 0x0108, 0x0F00, "Audio Dongle", internalId, serialNumber, 1, 1);
            accessory.SetItem(1, serialNumber, true);
            accessory.SetItem(2, (ushort)0x0201, false);
            accessory.SetItem(3, clientName, true);
            accessory.SetItem(4, clientFirstName, true);
            accessory.SetItem(2048, "Audio Dongle", false);
            accessory.WriteFlash(ProgramStart, Encoding.ASCII.GetBytes("AudioDongleSc application " + firmwareVersion + "\n"));
            return accessory;
        }

        /// <summary>
        /// A Dynamic SoundField Link (accessory type 0x1025, USB product 0x0107, bootloader 0x0F06, layout 1)
        /// with a Bluetooth chip; without a firmware version its flash holds no application image. Its
        /// bootloader's reports carry a whole 256-byte flash page after the fill header, and its write
        /// buffer holds several.
        /// </summary>
        public static Arm9Accessory DynamicSoundFieldLink(uint internalId, string serialNumber, string firmwareVersion, string bluetoothVersion)
        {
            Arm9Accessory accessory = new Arm9Accessory(0x1025, 0x0107, 0x0F06, "Dynamic SoundField Link", internalId, serialNumber, 1, 1);
            accessory.BootloaderReportLength = 12 + 256;
            accessory.BootloaderWriteBufferSize = 1024;
            accessory.Bluetooth = new BluetoothChip(bluetoothVersion);
            accessory.SetItem(1, serialNumber, true);
            accessory.SetItem(2, (ushort)0x0100, false);
            accessory.SetItem(3, "F" + serialNumber, false);
            accessory.SetItem(4, (byte)2, false);
            accessory.SetItem(5, (byte)1, false);
            accessory.SetItem(6, (byte)5, false);
            for (ushort index = 16; index < 16 + 33; index++)
            {
                accessory.SetItem(index, new Channel(), false);
            }
            if (firmwareVersion != null)
            {
                accessory.WriteFlash(ProgramStart, Encoding.ASCII.GetBytes("DynSLSc application " + firmwareVersion + "\n"));
            }
            byte[] protectedData = new byte[DynSLProtectedData.RecordSize];
            BitConverter.GetBytes(DynSLProtectedDataMagic).CopyTo(protectedData, 0);
            BitConverter.GetBytes(internalId).CopyTo(protectedData, 4);
            accessory.WriteFlash(DynSLProtectedDataStart, protectedData);
            return accessory;
        }

        public Arm9Accessory(ushort accessoryType, ushort productId, ushort bootloaderProductId, string product, uint internalId,
            string serialNumber, byte layoutVersion, byte commonLayoutVersion)
            : base(accessoryType, productId, product, internalId, serialNumber, layoutVersion, commonLayoutVersion)
        {
            BootloaderProductId = bootloaderProductId;
            BootloaderReportLength = SimulatedHidDevice.DefaultReportLength;
            BootloaderWriteBufferSize = 256;
            databaseItems = new ushort[] { 1, 3, 4 };
            WriteProtectedArea();
        }

        #region Properties

        public ushort BootloaderProductId { get; private set; }
        public ushort BootloaderReportLength { get; private set; }
        public uint BootloaderWriteBufferSize { get; private set; }

        /// <summary>
        /// The version the application image in the program area names, null without a valid
        /// image (the accessory then stays in its bootloader).
        /// </summary>
        public override Version FirmwareVersion
        {
            get { return flash.ImageVersion(ProgramStart, "application"); }
        }

        /// <summary>
        /// The Bluetooth chip, null on accessories without one.
        /// </summary>
        public BluetoothChip Bluetooth { get; private set; }

        public bool InBootloader
        {
            get { return Current is Arm9BootloaderInterface; }
        }

        #endregion

        #region Plugging

        /// <summary>
        /// Without an application image in the flash the accessory stays in its bootloader.
        /// </summary>
        protected override SimulatedHidDevice CreateInterface(bool bootloader)
        {
            return bootloader || FirmwareVersion == null
                ? (SimulatedHidDevice)new Arm9BootloaderInterface(this, BootloaderProductId)
                : new WapLinkInterface(this, ProductId, Product, 0);
        }

        #endregion

        #region Flash

        internal byte[] ReadFlash(uint address, uint count)
        {
            return flash.Read(address, count);
        }

        internal void WriteFlash(uint address, byte[] data)
        {
            flash.Write(address, data);
        }

        internal void EraseFlash(uint startAddress, uint endAddress)
        {
            flash.Erase(startAddress, endAddress);
            if (startAddress <= DatabaseEnd && endAddress >= DatabaseStart)
            {
                lock (Items)
                {
                    foreach (ushort index in databaseItems)
                    {
                        Items[index] = (byte[])blankItems[index].Clone();
                    }
                }
            }
        }

        /// <summary>
        /// What the firmware does on an error: the next free record of the error log takes seven
        /// words of error data and their CRC.
        /// </summary>
        public void LogError(params uint[] errorData)
        {
            byte[] record = new byte[ErrorLogRecordSize];
            for (int i = 0; i < 7; i++)
            {
                BitConverter.GetBytes(i < errorData.Length ? errorData[i] : 0u).CopyTo(record, i * 4);
            }
            BitConverter.GetBytes(Crc.Calculate(record, 0, 28)).CopyTo(record, 28);
            uint address = ErrorLogStart;
            while (BitConverter.ToUInt32(ReadFlash(address, 4), 0) != uint.MaxValue && address < ErrorLogEnd)
            {
                address += ErrorLogRecordSize;
            }
            WriteFlash(address, record);
        }

        #endregion

        private void SetItem(ushort index, object value, bool inDatabase)
        {
            SetItem(index, value);
            if (inDatabase)
            {
                blankItems[index] = WapLinkInterface.EncodeItem(AccessoryType, LayoutVersion, CommonLayoutVersion, index, string.Empty);
            }
        }

        /// <summary>
        /// The protected area holds the internal id: length, CRC, then the protobuf message.
        /// </summary>
        private void WriteProtectedArea()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, new protectedArea.ProtectedArea
            {
                internal_id = (int)InternalId,
                hardware_version = 0x0201,
                version = 1,
                device_name = Product,
            });
            byte[] message = stream.ToArray();
            byte[] area = new byte[8 + message.Length];
            BitConverter.GetBytes((uint)message.Length).CopyTo(area, 0);
            BitConverter.GetBytes(Crc.Calculate(message, 0, message.Length)).CopyTo(area, 4);
            message.CopyTo(area, 8);
            WriteFlash(ProtectedDataStart, area);
        }
    }
}
