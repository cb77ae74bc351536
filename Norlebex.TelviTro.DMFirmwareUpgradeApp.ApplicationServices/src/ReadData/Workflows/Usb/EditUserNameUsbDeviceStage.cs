/*
 * USB variant of the name-editing stage; it keeps Continue enabled at all times, so edited names
 * can always go on to be written.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb
{
	public class EditUserNameUsbDeviceStage : EditUserNameStage
	{
		public override bool CanContinue(IEngineContext context)
		{
			return true;
		}
	}
}
