// Stand-in for an ARM9/WAPLink USB accessory (by default the Audio Dongle of the firmware database): its
// flash, configuration items, and its two USB faces, the WAPLink application and the ARM9 bootloader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface;
using ProtoBuf;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class Arm9Accessory : IWapLinkAccessory
    {
        #region Flash layout (as ARM9BootloaderDevice addresses it)

        internal const uint ProgramStart = 0x0010000;
        internal const uint ProgramEnd = 0x019FFFF;
        internal const uint DatabaseStart = 0x07C0000;
        internal const uint DatabaseEnd = 0x07DFFFF;
        internal const uint ProtectedDataStart = 0x07E0000;

        #endregion

        /// <summary>
        /// Items kept in the database area of the flash: erasing that area clears them.
        /// </summary>
        private readonly ushort[] databaseItems;
        private readonly IDictionary<uint, byte> flash = new Dictionary<uint, byte>();
        private readonly IDictionary<ushort, byte[]> items = new Dictionary<ushort, byte[]>();
        private readonly IDictionary<ushort, byte[]> blankItems = new Dictionary<ushort, byte[]>();
        private SimulatedHidDevice current;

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

        public Arm9Accessory(ushort accessoryType, ushort productId, ushort bootloaderProductId, string product, uint internalId,
            string serialNumber, byte layoutVersion, byte commonLayoutVersion)
        {
            AccessoryType = accessoryType;
            ProductId = productId;
            BootloaderProductId = bootloaderProductId;
            Product = product;
            InternalId = internalId;
            SerialNumber = serialNumber;
            LayoutVersion = layoutVersion;
            CommonLayoutVersion = commonLayoutVersion;
            databaseItems = new ushort[] { 1, 3, 4 };
            WriteProtectedArea();
        }

        #region Properties

        public ushort AccessoryType { get; private set; }
        public ushort ProductId { get; private set; }
        public ushort BootloaderProductId { get; private set; }
        public string Product { get; private set; }
        public uint InternalId { get; private set; }
        public string SerialNumber { get; private set; }
        public byte LayoutVersion { get; private set; }
        public byte CommonLayoutVersion { get; private set; }

        public IDictionary<ushort, byte[]> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The version the application image in the program area names, null without a valid
        /// image (the accessory then stays in its bootloader).
        /// </summary>
        public Version FirmwareVersion
        {
            get
            {
                string text = Encoding.ASCII.GetString(ReadFlash(ProgramStart, 64));
                Match match = Regex.Match(text, @"application (\d+)\.(\d+)\.(\d+)");
                return match.Success
                    ? new Version(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value))
                    : null;
            }
        }

        public bool InBootloader
        {
            get { return current is Arm9BootloaderInterface; }
        }

        #endregion

        #region Plugging

        /// <summary>
        /// Connects the accessory; it starts its application when the flash holds one.
        /// </summary>
        public void Plug()
        {
            Start(FirmwareVersion == null);
        }

        public void Unplug()
        {
            SimulatedHidDevice device = current;
            current = null;
            if (device != null)
            {
                SimulatedHidBus.Unplug(device);
            }
        }

        /// <summary>
        /// Leaves the bus and comes back a moment later in the mode asked for, as a new USB device.
        /// </summary>
        public void Reboot(bool toBootloader)
        {
            Unplug();
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(300);
                Start(toBootloader || FirmwareVersion == null);
            });
        }

        private void Start(bool bootloader)
        {
            current = bootloader
                ? (SimulatedHidDevice)new Arm9BootloaderInterface(this, BootloaderProductId)
                : new WapLinkInterface(this, ProductId, Product, 0);
            SimulatedHidBus.Plug(current);
        }

        #endregion

        #region Flash

        internal byte[] ReadFlash(uint address, uint count)
        {
            byte[] result = new byte[count];
            lock (flash)
            {
                for (uint i = 0; i < count; i++)
                {
                    byte value;
                    result[i] = flash.TryGetValue(address + i, out value) ? value : (byte)0xFF;
                }
            }
            return result;
        }

        internal void WriteFlash(uint address, byte[] data)
        {
            lock (flash)
            {
                for (uint i = 0; i < data.Length; i++)
                {
                    flash[address + i] = data[i];
                }
            }
        }

        internal void EraseFlash(uint startAddress, uint endAddress)
        {
            lock (flash)
            {
                foreach (uint address in flash.Keys.Where(a => a >= startAddress && a <= endAddress).ToList())
                {
                    flash.Remove(address);
                }
            }
            if (startAddress <= DatabaseEnd && endAddress >= DatabaseStart)
            {
                lock (items)
                {
                    foreach (ushort index in databaseItems)
                    {
                        items[index] = (byte[])blankItems[index].Clone();
                    }
                }
            }
        }

        #endregion

        private void SetItem(ushort index, object value, bool inDatabase)
        {
            items[index] = WapLinkInterface.EncodeItem(AccessoryType, LayoutVersion, CommonLayoutVersion, index, value);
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
