/*
 * View for the DM read-data wizard, with the given wizard as its DataContext.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards.Dm
{
	public partial class ReadDataFromDmDeviceWizardView
	{
		/// <summary>
		/// Chains to the other constructor with null, so DataContext stays null.
		/// </summary>
		public ReadDataFromDmDeviceWizardView():this(null)
		{
		}
		public ReadDataFromDmDeviceWizardView(IReadDataWizard wizard)
		{
			DataContext = wizard;
			InitializeComponent();
		}
	}
}
