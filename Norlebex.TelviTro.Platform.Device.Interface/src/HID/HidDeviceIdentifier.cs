/*
 * Criteria for picking a HidDevice. Each property setter records its field in a flag set, and
 * Match tests only the recorded fields. A new identifier has no flags, so it accepts any device
 * that passes the fixed checks in Match. Setting a property, even to null or zero, turns its check
 * on, and no member turns a check off.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID
{
    public class HidDeviceIdentifier
    {
        /// <summary>
        /// One bit per criterion, combined with |=; Any is the empty set.
        /// </summary>
        [Flags]
        private enum Types
        {
            Any = 0,
            VendorId = 1,
            ProductId = 2,
            DevicePath = 4,
            Manufacturer = 8,
            Product = 16,
            SerialNumber = 32,
        }

        private Types type;
        private string devicePath;

        private int vendorId;
        private int productId;

        private string manufacturer;
        private string product;
        private string serialNumber;

        public HidDeviceIdentifier()
        {
            this.type = Types.Any;
        }

        public string DevicePath
        {
            get { return devicePath; }
            set
            {
                devicePath = value;
                type |= Types.DevicePath;
            }
        }

        public int VendorId
        {
            get { return vendorId; }
            set
            {
                vendorId = value;
                type |= Types.VendorId;
            }
        }

        public int ProductId
        {
            get { return productId; }
            set
            {
                productId = value;
                type |= Types.ProductId;
            }
        }

        public string Manufacturer
        {
            get { return manufacturer; }
            set
            {
                manufacturer = value;
                type |= Types.Manufacturer;
            }
        }

        public string Product
        {
            get { return product; }
            set
            {
                product = value;
                type |= Types.Product;
            }
        }

        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                type |= Types.SerialNumber;
            }
        }

        /// <summary>
        /// A device with null Attributes never matches; HidDevice leaves Attributes null when its
        /// path is neither empty nor a hid path. Example: an identifier with VendorId 0x1234 and
        /// ProductId 0x0001 has flags 3 and matches a device with those ids and any non-null
        /// Manufacturer and Product.
        /// </summary>
        public bool Match(HidDevice dev)
        {
            if (dev.Attributes != null)
            {
                if ((type & Types.DevicePath) != 0)
                {
                    // String != is ordinal and case-sensitive, so a path that differs only in
                    // letter case does not match.
                    if (dev.DevicePath != devicePath)
                    {
                        return false;
                    }
                }
                if ((type & Types.VendorId) != 0)
                {
                    if (dev.Attributes.VendorId != vendorId)
                    {
                        return false;
                    }
                }
                if ((type & Types.ProductId) != 0)
                {
                    if (dev.Attributes.ProductId != productId)
                    {
                        return false;
                    }
                }
                // A null Manufacturer rejects the device even when no manufacturer criterion is
                // set; the same holds for Product below.
                if (dev.Manufacturer != null)
                {
                    if ((type & Types.Manufacturer) != 0)
                    {
                        if (dev.Manufacturer != manufacturer)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                if (dev.Product != null)
                {
                    if ((type & Types.Product) != 0)
                    {
                        if (dev.Product != product)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                if ((type & Types.SerialNumber) != 0)
                {
                    if (dev.Description != serialNumber)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
