/*
 * Emulates device access with fixed data and blocking delays on the calling thread. Reads and
 * detections wait one second per delay, while writes and closing wait five seconds. Detection
 * returns new Device instances with random values. Client names given to either write method are
 * kept in static fields, so later reads through any instance return them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation
{
    public class DeviceAccessorService : IDeviceAccessorService
    {
        private static readonly int _DefaultDelay = 1000;

        /// <summary>
        /// Shared by all instances; these placeholder values stay until a write replaces them.
        /// </summary>
        private static string _clientName = "name0";
        private static string _clientFirstName = "firstname0";

        public IList<IDevice> DetectUsbDevice(bool blnAll)
        {
            Thread.Sleep(_DefaultDelay);
            return new List<IDevice>() { new Device() };
        }

        public DeviceData ReadDataFromUsbDevice(IDevice device)
        {
            Thread.Sleep(_DefaultDelay);
            return new DeviceData("0-1239-1", new HardwareVersion("Re18"), _clientName, _clientFirstName, true, true, true);
        }

        public DeviceExtraData ReadExtraDataFromDmDevice(IDevice device)
        {
            Thread.Sleep(_DefaultDelay);
            return new DeviceExtraData("0-1239-1", new FirmwareVersion("Re10"), new HardwareVersion("Re18"), "EmulationDevice", _clientName, _clientFirstName, true, true, true);
        }

        /// <summary>
        /// The callback runs between the two delays and must not be null. The returned device is a
        /// new instance unrelated to any earlier detection.
        /// </summary>
        public IDevice DetectDmDevice(Action callbackRelayDetected)
        {
            Thread.Sleep(_DefaultDelay);
            callbackRelayDetected.Invoke();
            Thread.Sleep(_DefaultDelay);
            return new Device();
        }

        public DeviceData ReadDataFromDmDevice(IDevice device)
        {
            Thread.Sleep(_DefaultDelay);
            return new DeviceData("0-8569-1", new HardwareVersion("Tx12"), _clientName, _clientFirstName, true, false, true);
        }

        public bool WriteNamesToUsbDevice(IDevice device, string clientName, string clientFirstname)
        {
            _clientFirstName = clientFirstname;
            _clientName = clientName;
            Thread.Sleep(5000);
            return true;
        }

        public bool WriteNamesToDMDevice(IDevice device, string clientName)
        {
            // A DM write clears the first name, so later reads return an empty first name.
            _clientFirstName = "";
            _clientName = clientName;
            Thread.Sleep(5000);
            return true;
        }

        public bool CloseLinkWithAllDetectedUSBDevices()
        {
            Thread.Sleep(5000);
            return true;
        }
    }
}
