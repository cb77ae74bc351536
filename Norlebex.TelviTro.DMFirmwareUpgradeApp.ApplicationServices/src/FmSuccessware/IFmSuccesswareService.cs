/*
 * Checks whether FmSuccessware is running and returns the answer as a bool.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware
{
	public interface IFmSuccesswareService
	{
        bool CheckFmSuccesswareRunning();
	}
}
