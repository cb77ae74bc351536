/*
 * Loads an Overlay from a named file.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IOverlayClass : IElrotoDevice
    {
        Overlay LoadOverlay(string fileName);
    }
}
