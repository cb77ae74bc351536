// Stand-in for the maker's shared Platform.Globals library, which this program uses but does not ship:
// only the members that the program calls.
namespace Norlebex.TelviTro.Platform.Globals
{
    public static class Globals
    {
        /// <summary>Reports the progress of a firmware installation: percent done and a message.</summary>
        public delegate void InstallFirmwareProgressCallback(uint percent, string message);
    }
}
