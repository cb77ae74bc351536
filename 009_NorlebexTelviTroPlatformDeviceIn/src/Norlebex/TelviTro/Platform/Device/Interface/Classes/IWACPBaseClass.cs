using System;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID.Exceptions;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol.Command;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol.Response;
using Norlebex.TelviTro.Platform.Globals.Log;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Gives access to the WACP relay and its id.
    /// </summary>
    public interface IWACPBaseClass
    {
        WACPRelay RelayWACP { get; }
        UInt32 RelayID { get; }
    }
}
