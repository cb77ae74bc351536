/*
 * Exposes a WACP relay and its 32-bit relay ID. This contract does not extend IElrotoDevice.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IWACPBaseClass
    {
        WACPRelay RelayWACP { get; }
        UInt32 RelayID { get; }
    }
}
