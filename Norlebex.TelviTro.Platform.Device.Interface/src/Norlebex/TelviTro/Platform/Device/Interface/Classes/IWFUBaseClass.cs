/*
 * Declares the single read-only property through which a device gives callers its WFU relay
 * object; nothing else is required of implementers.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Gives access to the WFU relay.
    /// </summary>
    public interface IWFUBaseClass
    {
        WFURelay RelayWFU { get; }
    }
}
