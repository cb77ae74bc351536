/*
 * Stands in for the absence of a device. It reports type No_Device, id 0 and a fixed key. Its HID
 * metadata comes from a HidDevice that the constructor builds itself from an empty path and the
 * text "no info". ToString prints the id as eight hex digits, giving "No device 0x00000000".
 */
using System.Globalization;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    public class NoDevice : IElrotoDevice
    {
        #region Fields
        private HidDevice _hidDevice;
        private uint _id;
        #endregion
        #region ContructorDestructor
            public NoDevice(HidDevice hidDevice)
            {
                // The metadata properties below read from this locally built HidDevice.
                _hidDevice = new HidDevice(string.Empty, "no info");
                // Only ToString reads this field; the Id property returns the literal 0 on its
                // own.
                _id = 0; // illegal ID
            }
        #endregion

        public void ForceHandleClosing()
        {
            if(_hidDevice != null)
            {
                _hidDevice.Close();
            }
        }

        public override string ToString()
        {
            // "X8" zero-pads to eight upper-case hex digits. The invariant culture keeps the text
            // the same on every locale.
            return string.Format(CultureInfo.InvariantCulture, "No device 0x{0:X8}", _id);
        }

        public ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.No_Device; }
        }

        public uint Id
        {
            get { return 0; }
        }

        #region IElrotoDevice
        #region Properties
            public string UniqueKey
            {
                // This key is constant, so every NoDevice instance reports the same key and cannot
                // be told apart by it.
                get { return "000000000"; }
            }

            public string TypeDescription
            {
                get { return "No Elroto Device"; }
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
    }
}
