/*
 * Binds the DM upgrade wizard view to the wizard passed in. The parameterless constructor passes
 * null, so the data context stays null.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Upgrade.Wizards.Dm
{
	public partial class UpgradeDmDeviceWizardView
	{
		public UpgradeDmDeviceWizardView():this(null)
		{
		}

		public UpgradeDmDeviceWizardView(IUpgradeWizard wizard)
		{
			DataContext = wizard;
			InitializeComponent();
		}
	}
}
