/*
 * Outcomes the emulator window can set for the next firmware installation.
 */
namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public enum InstallationResult
    {
        Success,
        InstallationException,
        Exception
    }
}
