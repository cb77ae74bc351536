/*
 * Creates the DM upgrade screen for the given upgrade wizard, returned as an IDisposable.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows.Dm
{
	public interface IUpgradeDmDeviceWorkflowController
    {
		IDisposable CreateScreen(IUpgradeWizard readDataWorkflow);
    }
}
