/*
 * Minimal IElrotoDevice attached to each emulated Calais device: it reports a fixed device type
 * and the serial number passed in, while Id, UniqueKey, the description and the other HID
 * properties are never set and keep their default values.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public class CalaisMediaStreamerDevice : IElrotoDevice
    {
        public CalaisMediaStreamerDevice(string serialNumber)
        {
            HidSerialNumber = serialNumber;
        }

        public ElrotoDeviceType Type => ElrotoDeviceType.CALAIS_INVOX_BB;

        public uint Id { get; }

        public string UniqueKey { get; }

        public string TypeDescription { get; }

        public string HidManufacturer { get; }

        public string HidProduct { get; }

        public string HidSerialNumber { get; }

        public int HidVendorId { get; }

        public int HidProductId { get; }

        public void ForceHandleClosing()
        { }
    }
}
