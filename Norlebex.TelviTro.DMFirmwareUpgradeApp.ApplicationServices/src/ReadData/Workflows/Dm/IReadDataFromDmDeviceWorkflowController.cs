/*
 * Creates the DM read-data screen for the given read-data wizard, returned as an IDisposable.
 */
using System;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm
{
	public interface IReadDataFromDmDeviceWorkflowController
    {
		IDisposable CreateScreen(IReadDataWizard readDataWorkflow);
    }
}
