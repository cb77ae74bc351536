/*
 * Emulated IDevice that stores the values it is given and returns them unchanged. The
 * parameterless constructor fills in a random id and firmware version alongside fixed values. The
 * full constructor takes every value except the relay from the caller. Firmware version is the
 * only property that can change after creation.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation
{
    public class Device : IDevice, IConfigurationInspectionClass
    {
        private ushort                  _type;
        private string                  _displayedSerialNumber;
        private uint                    _id;
        private string                  _productName;
        private FirmwareVersion         _firmwareVersion;
        private byte                    _batteryStatus;
        private bool                    _isWireless;
        private IDevice                 _relayDM;
        private bool                    _isInBootloaderMode;
        private IElrotoDevice           _device;
        private StatusInfo              _recvInfo;

        public Device()
        {
            Random r = new Random();
            // 0xFFFF is the type every device from this constructor reports.
            this._type              = 0xFFFF;
            // The upper bound of Next is exclusive, so ids run from 0 to 4 and two devices created
            // this way can share an id.
            this._id                = (uint)r.Next(0, 5);
            this._productName       = "Emulation Device";
            this._displayedSerialNumber      = "Emulated_DSN";
            // Firmware versions range from 1.2.0 to 3.5.7: major 1 to 3, minor 2 to 5, sub 0 to 7.
            int fwv_major           = r.Next(1, 4);
            int fwv_minor           = r.Next(2, 6);
            int fwv_sub             = r.Next(0, 8);
            this._firmwareVersion   = new FirmwareVersion((UInt32)fwv_major, (UInt32)fwv_minor, (UInt32)fwv_sub);;
            this._batteryStatus     = 100;
            this._isWireless        = false;
            this._relayDM           = null;
            this._isInBootloaderMode = false;
            this._recvInfo           = null;
            this._device             = null;
        }

        /// <summary>
        /// Every field except the relay comes from the arguments; RelayDM stays null.
        /// </summary>
        public Device(ushort type, uint id, string productName, string displayedSerialNumber, FirmwareVersion firmwareVersion, byte batteryStatus, bool isWireless, bool isInBootloaderMode, IElrotoDevice elrotoDevice, StatusInfo recvInfo)
        {
            this._type                = type;
            this._id                  = id;
            this._productName         = productName;
            this._firmwareVersion     = firmwareVersion;
            this._batteryStatus       = batteryStatus;
            this._isWireless          = isWireless;
            this._isInBootloaderMode  = isInBootloaderMode;
            this._device              = elrotoDevice;
            this._recvInfo            = recvInfo;
            this._displayedSerialNumber = displayedSerialNumber;
        }

        public UInt16 Type 
        {
            get { return this._type; }
        }
        public uint Id
        {
            get { return this._id; }
        }
        public string ProductName
        {
            get { return this._productName; }
        }
        public string DisplayedSerialNumber
        {
            get { return this._displayedSerialNumber; }
        }
        public FirmwareVersion FirmwareVersion
        {
            get { return this._firmwareVersion; }
            // The Calais firmware service sets this after an emulated installation succeeds.
            set { this._firmwareVersion = value; }
        }
        public byte BatteryStatus    
        {
            get { return this._batteryStatus; }
        }
        public bool isWireless       
        {
            get { return this._isWireless; }
        }
        public IDevice RelayDM       
        {
            get { return this._relayDM; }
        }
        public bool isDeviceInBootloaderMode
        {
            get { return this._isInBootloaderMode; }
        }
        public IElrotoDevice device
        {
            // Null for devices from the parameterless constructor; the Calais view model passes a
            // CalaisMediaStreamerDevice.
            get { return this._device; }
        }
        public StatusInfo recvInfo
        {
            get { return this._recvInfo; }
        }

        /// <summary>
        /// Returns null for any request instead of a list of items.
        /// </summary>
        public IList<ConfigItem> ReadDataFromInternalDescription(ICollection<UInt16> types, int layoutVersion, int commonLayoutVersion)
        {
            return null;
        }
    }
}
