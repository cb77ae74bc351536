/*
 * Uranus TX15 variant that changes only the reported type, description and ToString prefix, and
 * inherits every command and the reboot and dispose handling from UranusDevice.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
	public class UranusDeviceTX15 : UranusDevice
	{
		internal UranusDeviceTX15(HidDevice hidDevice) : base(hidDevice)
		{
		}
		
		#region IElrotoDevice implementation
		
		public override ElrotoDeviceType Type {
			get { return ElrotoDeviceType.UranusTX15; }
		}
		
		public override string TypeDescription {
			get {
				return "Elroto Uranus TX15";
			}
		}

		public override string ToString()
		{
			// Same serial-number suffix as the base class, with a TX15 prefix.
			return "Uranus TX15 " + AccessoryInfo.DeviceSerialNumber;
		}

		#endregion
	}
}
