/*
 * Describes a Helios bootloader device: its version parts, its device type and UID, and a checksum
 * read over an address range that returns a CRC-32 and Adler-32 pair.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol.Helios;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IHeliosBootloaderBaseClass : IElrotoDevice
    {
        uint Version { get; }
        uint Revision { get; }
        uint MinorRevision { get; }

        uint DeviceType { get; }
        uint DeviceUID { get; }

        HeliosFirmwareChecksum ReadChecksum(uint start_address, uint size);
    }
}
