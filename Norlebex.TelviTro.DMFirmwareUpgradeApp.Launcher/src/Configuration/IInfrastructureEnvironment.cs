/*
 * Gives callers the log file directory and nothing else.
 */
namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Configuration
{
    public interface IInfrastructureEnvironment
    {
        string GetLogDirectory();
    }
}
