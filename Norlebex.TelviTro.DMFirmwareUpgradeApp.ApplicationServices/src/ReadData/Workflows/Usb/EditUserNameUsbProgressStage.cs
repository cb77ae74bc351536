/*
 * USB variant of the name-writing stage. The base class runs the write and handles its outcome,
 * and this class only forwards the device and names to the device accessor service.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
	public class EditUserNameUsbProgressStage : EditUserNameProgressStage
	{
		private readonly IDeviceAccessorService _deviceAccessorService;

		public EditUserNameUsbProgressStage(IDeviceAccessorService deviceAccessorService)
		{
			_deviceAccessorService = Guard.ArgumentNotNull(deviceAccessorService, "deviceAccessorService");
		}

		protected override bool WriteNamesToDevice(IDevice device, string clientName, string clientFirstname)
		{
			return _deviceAccessorService.WriteNamesToUsbDevice(device, clientName, clientFirstname);
		}
	}
}
