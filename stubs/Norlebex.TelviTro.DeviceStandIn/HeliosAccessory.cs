// Stand-in for a Helios USB accessory (by default the Titania Microphone of the firmware database): its
// configuration items and firmware version, and its WAPLink application face.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class HeliosAccessory : IWapLinkAccessory
    {
        private readonly IDictionary<ushort, byte[]> items = new Dictionary<ushort, byte[]>();
        private SimulatedHidDevice current;

        /// <summary>
        /// A Titania Microphone (accessory type 1058, USB product 0x0220, bootloader 0x0F07).
        /// </summary>
        public static HeliosAccessory TitaniaMicrophone(uint internalId, string serialNumber, string firmwareVersion, string clientName, string clientFirstName)
        {
            HeliosAccessory accessory = new HeliosAccessory(1058, 0x0220, 0x0F07, "Titania Microphone", internalId, serialNumber, Version.Parse(firmwareVersion));
            accessory.SetItem(1, serialNumber);
            accessory.SetItem(2, (ushort)0x0102);
            accessory.SetItem(3, clientName);
            accessory.SetItem(4, clientFirstName);
            accessory.SetItem(2048, "Titania Microphone");
            return accessory;
        }

        public HeliosAccessory(ushort accessoryType, ushort productId, ushort bootloaderProductId, string product, uint internalId, string serialNumber, Version firmwareVersion)
        {
            AccessoryType = accessoryType;
            ProductId = productId;
            BootloaderProductId = bootloaderProductId;
            Product = product;
            InternalId = internalId;
            SerialNumber = serialNumber;
            FirmwareVersion = firmwareVersion;
            // Helios firmware reports no layout version: the program reads their items with layout 0
            LayoutVersion = 0;
            CommonLayoutVersion = 1;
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
        public Version FirmwareVersion { get; private set; }

        public IDictionary<ushort, byte[]> Items
        {
            get { return items; }
        }

        #endregion

        #region Plugging

        public void Plug()
        {
            Start();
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
        /// The Helios bootloader face is not simulated: the accessory restarts its application.
        /// </summary>
        public void Reboot(bool toBootloader)
        {
            Unplug();
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(300);
                Start();
            });
        }

        private void Start()
        {
            current = new WapLinkInterface(this, ProductId, Product, 2);
            SimulatedHidBus.Plug(current);
        }

        #endregion

        private void SetItem(ushort index, object value)
        {
            items[index] = WapLinkInterface.EncodeItem(AccessoryType, LayoutVersion, CommonLayoutVersion, index, value);
        }
    }
}
