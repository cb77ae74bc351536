/*
 * Read-only view of a connected device: its type, id, names, firmware version, battery, wireless
 * and bootloader flags, the relay it is reached through as another IDevice, and the underlying
 * device and status objects.
 */
using System;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public interface IDevice : IConfigurationInspectionClass
    {
        ushort Type { get; }
        uint Id { get; }
        string ProductName { get; }
        string DisplayedSerialNumber { get; }
        FirmwareVersion FirmwareVersion { get; }
        byte BatteryStatus { get; }
        bool isWireless { get; }
        IDevice RelayDM { get; }
        bool isDeviceInBootloaderMode { get; }

        IElrotoDevice device { get; }
        StatusInfo recvInfo { get; }
    }
}
