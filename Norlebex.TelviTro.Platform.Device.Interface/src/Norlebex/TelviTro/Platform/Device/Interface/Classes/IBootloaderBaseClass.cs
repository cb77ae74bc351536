/*
 * Adds a bootloader's version, revision and minor revision, each a uint, to the general device
 * contract of IElrotoDevice.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IBootloaderBaseClass : IElrotoDevice
    {
        uint Version { get; }
        uint Revision { get; }
        uint MinorRevision { get; }
    }
}
