/*
 * Exposes the command that starts the compatibility workflow.
 */
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility
{
	public interface ICompatibilityService
	{
		ICommand StartCompatibilityWorkflowCommand { get; }
	}
}
