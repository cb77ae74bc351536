// Stand-in for what the WAPLink accessories (ARM9, Helios, DM relay) share: the identity, firmware version and
// configuration items their WAPLink interface answers from, and their plugging into the simulated bus.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public abstract class WapLinkAccessory
    {
        private readonly IDictionary<ushort, byte[]> items = new Dictionary<ushort, byte[]>();
        private SimulatedHidDevice current;

        protected WapLinkAccessory(ushort accessoryType, ushort productId, string product, uint internalId, string serialNumber,
            byte layoutVersion, byte commonLayoutVersion)
        {
            AccessoryType = accessoryType;
            ProductId = productId;
            Product = product;
            InternalId = internalId;
            SerialNumber = serialNumber;
            LayoutVersion = layoutVersion;
            CommonLayoutVersion = commonLayoutVersion;
        }

        #region Properties

        public ushort AccessoryType { get; private set; }
        public ushort ProductId { get; private set; }
        public string Product { get; private set; }
        public uint InternalId { get; private set; }
        public string SerialNumber { get; private set; }
        public byte LayoutVersion { get; private set; }
        public byte CommonLayoutVersion { get; private set; }
        public abstract Version FirmwareVersion { get; }

        /// <summary>
        /// The configuration items: item index to stored bytes.
        /// </summary>
        public IDictionary<ushort, byte[]> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The USB interface the accessory shows on the bus, null while unplugged.
        /// </summary>
        protected SimulatedHidDevice Current
        {
            get { return current; }
        }

        #endregion

        #region Plugging

        public virtual void Plug()
        {
            Start(false);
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
                Start(toBootloader);
            });
        }

        /// <summary>
        /// The USB interface the accessory shows when it starts in the mode asked for.
        /// </summary>
        protected abstract SimulatedHidDevice CreateInterface(bool bootloader);

        private void Start(bool bootloader)
        {
            current = CreateInterface(bootloader);
            SimulatedHidBus.Plug(current);
        }

        #endregion

        /// <summary>
        /// Stores the item's value as the project's item classes encode it.
        /// </summary>
        public void SetItem(ushort index, object value)
        {
            items[index] = WapLinkInterface.EncodeItem(AccessoryType, LayoutVersion, CommonLayoutVersion, index, value);
        }
    }
}
