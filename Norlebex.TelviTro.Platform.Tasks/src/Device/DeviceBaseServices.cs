/*
 * Provides shared device helpers: a USB device monitor started on first use and cached in one
 * static field, reading a configuration item's current string value back from a device, and
 * product-name lookup. Product names come either from the device object or from the firmware
 * exception list XML, searched by device type. Lookup failures give an empty string rather than an
 * exception.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    using Norlebex.TelviTro.Platform.Device.Devices;
    using Norlebex.TelviTro.Platform.Device.Interface;
    using Norlebex.TelviTro.Platform.Device.Interface.Classes;
    using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class DeviceBaseServices
    {
        private static USBDeviceMonitor _usbMonitor;
        public static USBDeviceMonitor USBMonitor
        {
            // On first access this starts the monitor if it is not running and loops until it
            // reports registered, which blocks the caller; later accesses return the cached
            // instance.
            get
            {
                if (_usbMonitor == null)
                {
                    if (!USBDeviceMonitor.IsStarted)
                    {
                        USBDeviceMonitor.Start();
                        while (!USBDeviceMonitor.IsRegistered)
                        {
                        }
                    }
                    _usbMonitor = USBDeviceMonitor.GetInstance();
                }
                return _usbMonitor;
            }
        }

        protected string GetItemValue(IConfigurationClass configDevice, string itemName)
        {
            ConfigItem item = ConfigItems.GetItem((IWAPlinkBaseClass)configDevice, itemName);
            if (item == null)
            {
                return string.Empty;
            }
            // The definition found by name only supplies the index; the value is then read from
            // the device at that index, and the name check rejects a result for a different item.
            item = configDevice.ReadData(item.Index);
            if ((item == null) || (item.Name != itemName))
            {
                return string.Empty;
            }
            return item.StringValue;
        }

        protected static string GetProductNameFromElrotoType(ushort deviceType, IElrotoDevice elrotoDevice)
        {
            try
            {
                ElrotoDeviceType type = elrotoDevice.Type;
                // HID devices report their name through HidProduct and the listed types through
                // TypeDescription; any other type falls through to the XML lookup by the
                // deviceType argument.
                switch (type)
                {
                    case ElrotoDeviceType.HID:
                        return elrotoDevice.HidProduct;
                    case ElrotoDeviceType.BTUSB3:
                    case ElrotoDeviceType.Aero:
                    case ElrotoDeviceType.Compilot:
                    case ElrotoDeviceType.WAP:
                    case ElrotoDeviceType.WLAN:
                    case ElrotoDeviceType.DSwitchUSB:
                        return elrotoDevice.TypeDescription;
                }
                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    // If no element's device_type equals deviceType, FirstOrDefault yields null
                    // and the dereference throws, so the catch returns an empty string; for
                    // example, type 5 with no matching entry gives "".
                    return XDocument.Load((stream)).Root.Elements().Where<XElement>(query => (Convert.ToUInt16(query.Element("device_type").Value) == deviceType)).FirstOrDefault<XElement>().Element("product").Value;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetProductName(ushort deviceType)
        {
            try
            {
                using (Stream stream = Database.GetStream(Database.FirmwareExceptionList_FileName, false))
                {
                    // Same lookup as for unlisted device types, keyed only by deviceType.
                    return XDocument.Load((stream)).Root.Elements().Where<XElement>(query => (Convert.ToUInt16(query.Element("device_type").Value) == deviceType)).FirstOrDefault<XElement>().Element("product").Value;
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
