/*
 * Serves as device accessor, firmware service and the device itself at once, so a service under
 * test gets this one object wherever it asks for any of them, as the strategy tests pass it. Its
 * answers are fixed, and the members that matter for strategies record their calls in Calls, in
 * call order.
 */
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using Norlebex.TelviTro.Platform.Globals;
using Norlebex.TelviTro.Platform.Tasks.Device;

namespace Norlebex.TelviTro.Tests.ApplicationServices
{
    /// <summary>
    /// One connected USB device with firmware 1.0.0 that offers 2.0.0 (up) and 0.9.0 (down);
    /// records the firmware installed and the strategy flags asked for. Its battery can run low,
    /// which the real device services never report.
    /// </summary>
    internal class FakeDeviceServices : IDeviceAccessorService, IDeviceFirmwareService, IDevice
    {
        public readonly Firmware Latest = new Firmware(1, new FirmwareVersion(2, 0, 0));
        public readonly Firmware Compatible = new Firmware(1, new FirmwareVersion(0, 9, 0));
        /// <summary>
        /// Entries are "compatible &lt;flag&gt;" from IsCompatibleToStrategy and "install
        /// &lt;version&gt;" from InstallFirmware; a test that checks compatibility first finds the
        /// install at index 1.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public bool NotHandled;
        /// <summary>
        /// Reported as BatteryStatus; a test can set it lower before use.
        /// </summary>
        public byte Battery = 80;

        /// <summary>
        /// The updateFirmware flag is ignored and the result is always this object alone.
        /// </summary>
        public IList<IDevice> DetectUsbDevice(bool updateFirmware) { return new List<IDevice> { this }; }
        /// <summary>
        /// Reading data and anything on DM devices throws, so a test that reaches them fails.
        /// </summary>
        public DeviceData ReadDataFromUsbDevice(IDevice device) { throw new NotSupportedException(); }
        public IDevice DetectDmDevice(Action callbackRelayDetected) { throw new NotSupportedException(); }
        public DeviceData ReadDataFromDmDevice(IDevice device) { throw new NotSupportedException(); }
        public DeviceExtraData ReadExtraDataFromDmDevice(IDevice device) { throw new NotSupportedException(); }
        public bool WriteNamesToUsbDevice(IDevice device, string clientName, string clientFirstname) { throw new NotSupportedException(); }
        public bool WriteNamesToDMDevice(IDevice device, string clientName) { throw new NotSupportedException(); }
        public bool CloseLinkWithAllDetectedUSBDevices() { return true; }

        public IList<Firmware> GetValidFirmwares(IDevice device) { return new List<Firmware> { Latest, Compatible }; }
        /// <summary>
        /// Reports 100 percent once, then records the version; it installs whatever firmware it is
        /// given, whether GetValidFirmwares lists it or not.
        /// </summary>
        public void InstallFirmware(IDevice device, Firmware firmware, Globals.InstallFirmwareProgressCallback progressCallback)
        {
            progressCallback(100, "done");
            Calls.Add("install " + firmware.Version);
        }
        public Firmware GetFirmwareForStrategy(IDevice device, bool upgrade) { return upgrade ? Latest : Compatible; }
        /// <summary>
        /// Compatible exactly when an upgrade is asked for: true on the way to 2.0.0, false on the
        /// way to 0.9.0.
        /// </summary>
        public bool IsCompatibleToStrategy(IDevice device, bool upgrade) { Calls.Add("compatible " + upgrade); return upgrade; }
        public bool CanGetReadButNotUpdated(IDevice device) { return false; }
        public bool IsNotHandled(IDevice device) { return NotHandled; }
        public bool IsCallingApplicationObsolete(IDevice device) { return false; }

        public ushort Type { get { return 1; } }
        public uint Id { get { return 7; } }
        public string ProductName { get { return "Roger Pen"; } }
        public string DisplayedSerialNumber { get { return "1234AB"; } }
        /// <summary>
        /// A fresh 1.0.0 instance on every read.
        /// </summary>
        public FirmwareVersion FirmwareVersion { get { return new FirmwareVersion(1, 0, 0); } }
        public byte BatteryStatus { get { return Battery; } }
        public bool isWireless { get { return false; } }
        public IDevice RelayDM { get { return null; } }
        public bool isDeviceInBootloaderMode { get { return false; } }
        public IElrotoDevice device { get { return null; } }
        public StatusInfo recvInfo { get { return null; } }
        public IList<ConfigItem> ReadDataFromInternalDescription(ICollection<ushort> types, int layoutVersion, int commonLayoutVersion) { throw new NotSupportedException(); }
    }
}
