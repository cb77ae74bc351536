/*
 * Binds the USB upgrade wizard view to the wizard passed in. The parameterless constructor passes
 * null, so the data context stays null.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Usb
{
	public partial class UpgradeUsbDeviceWizardView
	{
		public UpgradeUsbDeviceWizardView():this(null)
		{
		}

		public UpgradeUsbDeviceWizardView(IUpgradeWizard wizard)
		{
			DataContext = wizard;
			InitializeComponent();
		}
	}
}
