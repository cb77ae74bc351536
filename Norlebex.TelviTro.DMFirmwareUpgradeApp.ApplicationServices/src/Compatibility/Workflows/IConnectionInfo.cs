/*
 * Holds the user's connection choices: the cancel and continue flags, the selected upgrade
 * strategy, and whether a strategy may be chosen.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public interface IConnectionInfo
    {
        bool CancelConnection { get; set; }
        bool ContinueConnection { get; set; }
        UpgradeStrategy SelectedUpgradeStrategy { get; set; }
        bool CanUserSelectStrategy { get; set; }
    }
}
