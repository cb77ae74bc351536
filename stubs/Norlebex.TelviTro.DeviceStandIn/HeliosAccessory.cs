// Stand-in for a Helios USB accessory (by default the Titania Microphone of the firmware database): its
// configuration items and firmware version, its WAPLink application face and its Helios bootloader face.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class HeliosAccessory : WapLinkAccessory
    {
        /// <summary>
        /// The Helios accessories plugged in, for the Helios helper, which finds its device itself.
        /// </summary>
        private static readonly List<HeliosAccessory> plugged = new List<HeliosAccessory>();

        private Version firmwareVersion;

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
            // Helios firmware reports no layout version: the program reads their items with layout 0
            : base(accessoryType, productId, product, internalId, serialNumber, 0, 1)
        {
            BootloaderProductId = bootloaderProductId;
            this.firmwareVersion = firmwareVersion;
        }

        #region Properties

        public ushort BootloaderProductId { get; private set; }

        public override Version FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public bool InBootloader
        {
            get { return Current is HeliosBootloaderInterface; }
        }

        #endregion

        #region Plugging

        public override void Plug()
        {
            HeliosHelperLink.Register();
            lock (plugged)
            {
                plugged.RemoveAll(a => a.Current == null || !SimulatedHidBus.IsPlugged(a.Current));
                plugged.Add(this);
            }
            base.Plug();
        }

        protected override SimulatedHidDevice CreateInterface(bool bootloader)
        {
            return bootloader
                ? (SimulatedHidDevice)new HeliosBootloaderInterface(this, BootloaderProductId)
                : new WapLinkInterface(this, ProductId, Product, 2);
        }

        /// <summary>
        /// The first plugged Helios accessory in the mode asked for, or null.
        /// </summary>
        internal static HeliosAccessory Find(bool inBootloader)
        {
            lock (plugged)
            {
                return plugged.FirstOrDefault(a => a.Current != null && SimulatedHidBus.IsPlugged(a.Current) && a.InBootloader == inBootloader);
            }
        }

        #endregion

        /// <summary>
        /// Takes a .helios image through the bootloader: the accessory then runs the firmware version
        /// the image names. progress gets (state, step, steps) for each of the helper's update steps.
        /// </summary>
        internal bool Upload(string imagePath, Action<uint, uint, uint> progress)
        {
            Match match = Regex.Match(File.ReadAllText(imagePath), @"firmware (\d+\.\d+\.\d+)");
            if (!InBootloader || !match.Success)
            {
                return false;
            }
            // erasing, writing, verifying: two steps each
            for (uint state = 1; state <= 3; state++)
            {
                progress(state, 1, 2);
                progress(state, 2, 2);
            }
            firmwareVersion = Version.Parse(match.Groups[1].Value);
            return true;
        }
    }
}
