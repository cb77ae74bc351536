/*
 * Carries the programming state of the compatibility workflow.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
	public interface IProgrammingInfo
	{
        ProgrammingState ProgrammingState { get; set; }
	}
}
