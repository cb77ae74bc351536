using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Xunit;

namespace Norlebex.TelviTro.Tests.PlatformTasks
{
    /// <summary>
    /// The firmware the device service offers comes from the shipped firmware database: valid
    /// entries of the device type whose hardware rule (hw_version, hw_upto_version) fits the
    /// hardware version the device reports; without an upgrade, only versions below the cap. A
    /// device no entry fits is not handled.
    /// </summary>
    public class FirmwareDatabaseTests
    {
        [Theory]
        [InlineData((ushort)77, (ushort)0x0105, true, "2.1.0")]   // hardware 1.5: up to 2.0
        [InlineData((ushort)77, (ushort)0x0201, true, "2.2.0")]   // hardware 2.1: exactly 2.1
        [InlineData((ushort)77, (ushort)0x0100, false, "2.1.0")]  // no upgrade: 10.1.0 is above the cap 4.0.0
        [InlineData((ushort)77, (ushort)0x0300, true, null)]      // hardware 3.0: no entry fits
        [InlineData((ushort)999, (ushort)0x0105, true, null)]     // type not in the database
        public void OffersTheNewestValidFirmwareForTypeAndHardware(ushort deviceType, ushort hardwareVersion, bool upgrade, string expected)
        {
            IDevice device = new Device(deviceType, 1, "", "", new FirmwareVersion(2, 0, 0), 100, false, null, false,
                new UsbAccessory(deviceType, hardwareVersion), null);
            DeviceFirmwareService service = new DeviceFirmwareService();

            Assert.Equal(expected == null, service.IsNotHandled(device));
            if (expected != null)
                Assert.Equal(expected, service.GetFirmwareForStrategy(device, upgrade).Version.ToString());
        }

        /// <summary>
        /// Stands for a USB accessory in application mode: it answers its accessory info and the
        /// configuration items of its layout, the hardware version holding the given value.
        /// </summary>
        private class UsbAccessory : IConfigurationClass
        {
            private readonly ushort hardwareVersion;

            public UsbAccessory(ushort deviceType, ushort hardwareVersion)
            {
                this.hardwareVersion = hardwareVersion;
                AccessoryInfo = new AccessoryInfo(0, 2, 0, 0, 1, deviceType, 1, "1234567890", 1);
            }

            public AccessoryInfo AccessoryInfo { get; }
            public int LayoutVersion => AccessoryInfo.VersionDev;
            public int commonLayoutVersion => 1;

            public ConfigItem ReadData(ushort type)
            {
                ConfigItem item = ConfigItems.GetItem(this, type);
                if (item != null && item.Name == "hardwareVersion")
                    item.Value = hardwareVersion;
                return item;
            }

            public ElrotoDeviceType Type => default(ElrotoDeviceType);
            public uint Id => 1;
            public string UniqueKey => "usb-accessory";
            public string TypeDescription => "USB accessory";
            public string HidManufacturer => "";
            public string HidProduct => "";
            public string HidSerialNumber => "";
            public int HidVendorId => 0;
            public int HidProductId => 0;
            public void ForceHandleClosing() { }
            public HidDevice HidDevice => throw new NotSupportedException();
            public bool CrcCheck => true;
            public bool IsISRU() => false;
            public byte platformGeneration => 0;
            public bool NewNet(uint networkId, out uint currentNetworkId) => throw new NotSupportedException();
            public bool send_GetAccessoryInfo() => true;
            public bool send_StopSynchro() => throw new NotSupportedException();
            public bool PendingReboot { get; set; }
            public IList<ConfigItem> ReadData(ICollection<ushort> types) => throw new NotSupportedException();
            public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep, int totalNbOfSteps,
                Platform.Globals.Globals.InstallFirmwareProgressCallback callBackProcedure) => throw new NotSupportedException();
            public int WriteData(ICollection<ConfigItem> items) => throw new NotSupportedException();
            public bool WriteData(ConfigItem item) => throw new NotSupportedException();
            public bool CommitData(FlashPartitionType type) => throw new NotSupportedException();
        }
    }
}
