/*
 * Exposes the vendor id, product id and version number of a HID device's HIDD_ATTRIBUTES as ints,
 * and the two ids also as hex text.
 */
using System;
using System.Globalization;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID
{
    /// <summary>
    /// Read-only view over the HIDD_ATTRIBUTES value given at construction.
    /// </summary>
    public class HidDeviceAttributes
    {
        private NativeMethods.HIDD_ATTRIBUTES attributes;

        public HidDeviceAttributes(ref NativeMethods.HIDD_ATTRIBUTES attributes)
        {
            this.attributes = attributes;
        }

        public int VendorId
        {
            get { return attributes.VendorID; }
        }

        public int ProductId
        {
            get { return attributes.ProductID; }
        }

        public int Version
        {
            get { return attributes.VersionNumber; }
        }

        public string VendorHexId
        {
            // Four uppercase hex digits after 0x, padded with zeros: vendor id 0x1A2B gives
            // "0x1A2B", and 0x5A gives "0x005A".
            get { return "0x" + attributes.VendorID.ToString("X4", CultureInfo.InvariantCulture); }
        }

        public string ProductHexId
        {
            get { return "0x" + attributes.ProductID.ToString("X4", CultureInfo.InvariantCulture); }
        }
    }
}
