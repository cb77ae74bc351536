/*
 * Contract for detecting USB and DM devices and for reading or writing their data; detection
 * returns IDevice objects that the read and write methods take back, and the name writes report
 * success as a bool.
 */
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public interface IDeviceAccessorService
    {
        IList<IDevice> DetectUsbDevice(bool updateFirmware);

        DeviceData ReadDataFromUsbDevice(IDevice device);

        IDevice DetectDmDevice(Action callbackRelayDetected);

        DeviceData ReadDataFromDmDevice(IDevice device);

        DeviceExtraData ReadExtraDataFromDmDevice(IDevice device);

        bool WriteNamesToUsbDevice(IDevice device, string clientName, string clientFirstname);

        bool WriteNamesToDMDevice(IDevice device, string clientName);

        bool CloseLinkWithAllDetectedUSBDevices();
    }
}
