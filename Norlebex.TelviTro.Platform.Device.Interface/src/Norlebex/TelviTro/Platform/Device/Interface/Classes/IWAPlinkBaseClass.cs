/*
 * Base contract for WAPlink devices: the underlying HID device, accessory info, layout versions
 * and platform generation, plus calls to change network, request accessory info or stop
 * synchronisation.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IWAPlinkBaseClass : IElrotoDevice
    {
        HidDevice HidDevice { get; }
        bool CrcCheck { get; }
        bool IsISRU();
        AccessoryInfo AccessoryInfo { get; }
        int LayoutVersion { get; }
        int commonLayoutVersion { get; }
        byte platformGeneration { get; }
        bool NewNet(UInt32 networkId, out UInt32 currentNetworkId);
        bool send_GetAccessoryInfo();
        bool send_StopSynchro();
        /// <summary>
        /// PendingReboot is the only settable member here.
        /// </summary>
        bool PendingReboot { get; set; }
    }   
}
