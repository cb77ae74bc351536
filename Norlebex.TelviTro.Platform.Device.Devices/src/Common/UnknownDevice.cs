/*
 * Represents a HID device that was found but not recognised as a known type. It wraps the given
 * handle without opening it and reports Unknown_Device with id 0xFFFFFFFF. Its identity properties
 * read their values from that handle. It can also load an overlay, building an Overlay object on
 * the same handle so the caller can still work with the device.
 */
using System;
using System.Globalization;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    public class UnknownDevice : IElrotoDevice, IOverlayClass
    {
        #region Fields
        private HidDevice _hidDevice;
        private uint _id;
        #endregion

        #region ContructorDestructor
        /// <summary>
        /// Unlike the bootloader and WAPlink base classes, this constructor does not call Open. The
        /// handle stays in whatever state the caller left it.
        /// </summary>
        internal UnknownDevice(HidDevice hidDevice)
        {
            _hidDevice = hidDevice;
            // With this id, ToString yields "Unknown Device 0xFFFFFFFF", and Id returns the same
            // value.
            _id = 0xFFFFFFFF; //Illegal ID
        }
        #endregion

        public void ForceHandleClosing()
        {
            if (_hidDevice != null)
            {
                _hidDevice.Close();
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Unknown Device 0x{0:X8}", _id);
        }

        #region IElrotoDevice
        #region Properties
        public ElrotoDeviceType Type { get { return ElrotoDeviceType.Unknown_Device;} }
        public uint Id { get { return _id; } }

        /// <summary>
        /// The device path is the key here, as in the base device classes, and not a fixed value as
        /// in NoDevice.
        /// </summary>
        public string UniqueKey
        {
            get { return _hidDevice.DevicePath; }
        }

        public string TypeDescription
        {
            get { return "Unknown Elroto Device"; }
        }

        public string HidManufacturer
        {
            get { return _hidDevice.Manufacturer; }
        }

        public string HidProduct
        {
            get { return _hidDevice.Product; }
        }

        public string HidSerialNumber
        {
            get { return _hidDevice.SerialNumber; }
        }

        public int HidVendorId
        {
            get { return _hidDevice.Attributes.VendorId; }
        }

        public int HidProductId
        {
            get { return _hidDevice.Attributes.ProductId; }
        }
        #endregion
        #endregion

        #region IOverlayClass

        public Overlay LoadOverlay(string fileName)
        {
            // Only null is rejected here; an empty file name passes through to Overlay unchanged.
            if (fileName == null) throw new ArgumentNullException("fileName");
            // The Overlay shares this object's handle, so closing it through ForceHandleClosing
            // also affects the overlay.
            return new Overlay(_hidDevice, fileName);
        }
        #endregion
    }
}
