/*
 * Declares the controller that asks for FmSuccessware to run and its result; EcrSignedSuccessfully
 * and Cancelled are aliases of Retry and Cancel.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware
{
	public enum FmSuccesswareResult
	{
		Retry,
		Cancel,
		EcrSignedSuccessfully = Retry,
		Cancelled = Cancel
	}

	public interface IFmSuccesswareController
	{
		FmSuccesswareResult RequestFmSuccesswareRunning();
    }
}
