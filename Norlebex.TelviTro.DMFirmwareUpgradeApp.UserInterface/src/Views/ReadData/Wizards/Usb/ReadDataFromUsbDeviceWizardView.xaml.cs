/*
 * Binds the read-data wizard view to the wizard passed in. The parameterless constructor passes
 * null, so the data context stays null.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Usb
{
	public partial class ReadDataFromUsbDeviceWizardView
	{
		public ReadDataFromUsbDeviceWizardView():this(null)
		{
		}
		public ReadDataFromUsbDeviceWizardView(IReadDataWizard wizard)
		{
			DataContext = wizard;
			InitializeComponent();
		}
	}
}
