/*
 * Wraps one HID handle for a device in bootloader mode. The constructor stores the handle and
 * opens it. The identity properties read the device path, manufacturer, product, serial number and
 * vendor and product IDs straight from that handle. Subclasses supply the id, the device type and
 * the version numbers. ForceHandleClosing closes the handle, and nothing in this class reopens it.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    public abstract class BootloaderBaseDevice : IBootloaderBaseClass, IElrotoDevice
    {
        /// <summary>
        /// Both this public field and the internal HidDevice property expose the same handle, so
        /// code holding either one sees any reassignment.
        /// </summary>
        public HidDevice hidDevice;

        #region IBootloaderBaseClass

        public abstract uint Id { get; }
        public abstract ElrotoDeviceType Type { get; }
        public abstract string TypeDescription { get; }
        public abstract uint Version { get; }
        public abstract uint Revision { get; }
        public abstract uint MinorRevision { get; }
        #endregion
            #region ContructorDestructor
            /// <summary>
            /// The handle is opened as soon as a subclass instance is built, so the device can be
            /// used at once. A null argument fails at the Open call.
            /// </summary>
            internal BootloaderBaseDevice(HidDevice hidDevice) {
                this.hidDevice = hidDevice;
                hidDevice.Open();
            }

        #endregion

        #region Properties

        internal HidDevice HidDevice
        {
            get { return hidDevice; }
        }

        /// <summary>
        /// Closes the handle but keeps the reference, so later property reads still go through the
        /// closed handle. The null check matters only if the public field was set to null.
        /// </summary>
        public void ForceHandleClosing()
        {
            if(hidDevice != null)
            {
                hidDevice.Close();
            }
        }

        /// <summary>
        /// Defaults to 2. Subclasses override it when their flash needs a different alignment.
        /// </summary>
        internal virtual uint FlashAlignment { get { return 2; } }
        #endregion

        #region IElrotoDevice
        #region Properties
            /// <summary>
            /// The device path is the key, so two units with identical IDs and serials on different
            /// paths stay distinct.
            /// </summary>
            public string UniqueKey
            {
                get { return hidDevice.DevicePath; }
            }

            public string HidManufacturer
            {
                get { return hidDevice.Manufacturer; }
            }

            public string HidProduct
            {
                get { return hidDevice.Product; }
            }

            public string HidSerialNumber
            {
                get { return hidDevice.SerialNumber; }
            }

            public int HidVendorId
            {
                get { return hidDevice.Attributes.VendorId; }
            }

            public int HidProductId
            {
                get { return hidDevice.Attributes.ProductId; }
            }
            #endregion
            #endregion
    }
}
