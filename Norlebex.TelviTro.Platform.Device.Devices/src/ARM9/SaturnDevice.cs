namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    using System;
    using System.Collections.Generic;
    using Interface.Classes;
    using Interface.Protocols.HID;
    using Interface.Protocols.Overlay.Types;
    using Interface.Protocols.WAPLink.Types.Configuration;
    using Interface.Protocols.WAPLink.Types.Log;
    using Interface.Protocols.WFU;
    using Interface.Protocols.WACP;
    using Common;

    /// <summary>
    ///   Represents an abstraction for physical Saturn device
    ///   and provides access to its functionality. Supports
    ///   any version of Saturn device software.
    /// </summary>
    public class SaturnDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass, IElrotoDevice, IMonitoringLogClass, IUsageLogClass, IRelayClass, IRebootClass, IOverlayClass, IWFUBaseClass, IWACPBaseClass, IDisposable
    {
        #region Fields

        /// <summary>
        ///   Specifies whether the device is disposed or not.
        /// </summary>
        bool isDisposed;

        /// <summary>
        ///   WFU relay object attached to device.
        /// </summary>
        Interface.Protocols.WFU.WFURelay _relayWFU = null;

        /// <summary>
        ///   WACP relay object attached to device.
        /// </summary>
        Interface.Protocols.WACP.WACPRelay _relayWACP = null;

        #endregion

        #region Construction / Destruction

        /// <summary>
        ///   Internal constructor initializes internal state of the device.
        /// </summary>
        /// <param name="hidDevice">
        ///   This parameter contains an opened handle to physical device.
        /// </param>
        internal SaturnDevice(HidDevice hidDevice) : base(hidDevice)
        {
            // Starts false so that Dispose can mark the device disposed until RebootInMode is
            // called.
            PendingReboot = false;
        }

        /// <summary>
        ///   Destruct the device and free all resources allocated.
        /// </summary>
        ~SaturnDevice()
        {
            // The finalizer reuses Dispose, so the same PendingReboot rule applies during garbage
            // collection.
            Dispose();
        }

        /// <summary>
        ///   Dispose the device and free all resources allocated.
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets isDisposed and touches no other object, which is why the finalizer
            // may call it. Once a reboot has been requested, it does nothing at all.
            if (!isDisposed && !PendingReboot)
            {
                isDisposed = true;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Type of this device.
        /// </summary>
        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.Saturn; }
        }

        /// <summary>
        ///   Gets the type description of the device.
        /// </summary>
        public override string TypeDescription
        {
            get { return "Elroto Saturn"; }
        }

        #endregion

        #region Public Functions

        public override string ToString()
        {
            // A null serial number yields just "Saturn ", since string concatenation treats null
            // as empty.
            return "Saturn " + AccessoryInfo.DeviceSerialNumber;
        }

        /// <summary>
        ///   Sends the stop synchro command to the device.
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///   False, otherwise.
        /// </returns>
        public bool StopSynchro()
        {
            return WAPlinkCommandImpl.StopSynchro(this);
        }

        /// <summary>
        ///   Tests the connection with the device.
        /// </summary>
        /// <returns>
        ///   True, if device is responding, otherwise - false.
        /// </returns>
        public bool Ping()
        {
            // The defaults are a timeout of 1000 and the TestValue.Ping constant. The double cast
            // is a constant expression, so a Ping value outside 0..255 fails to compile instead of
            // being truncated.
            return Ping(1000, (byte)(int)TestValue.Ping);
        }

        /// <summary>
        ///   Tests the connection with the device.
        /// </summary>
        /// <param name="timeout">
        ///   The timeout waiting pong from the device.
        /// </param>
        /// <param name="testValue">
        ///   A 1-byte constant which will be back from the device.
        /// </param>
        /// <returns>
        ///   True, if device is responding, otherwise - false.
        /// </returns>
        public bool Ping(ushort timeout, byte testValue)
        {
            // timeout is a ushort, so it is at most 65535. The device should echo testValue back.
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
        }

        /// <summary>
        /// Forwards to the protocol layer. No field of this object changes.
        /// </summary>
        public bool ClearNetworkData()
        {
            return WAPlinkCommandImpl.ClearNetworkData(this);
        }

        /// <summary>
        ///   This command is send by the mobile app to set time the AID.
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///   False, otherwise.
        /// </returns>
        public bool SetDateTime(DateTime time)
        {
            return WAPlinkCommandImpl.SetDateTime(this, time);
        }

        /// <summary>
        ///   This command is send by the mobile app to check if a specific language can be 
        ///   displayed on the device. Only the languages to which the device responds 2, can be displayed by device.
        ///   Note: When overlay is used to update messages, the new set of supported language
        ///   only becomes available after a re-boot.
        /// </summary>
        /// <param name="isoLanguageCode">
        ///   An ISO 2-letters code specifying the language.
        /// </param>
        /// <returns>
        ///   Returns a using the ISO 2-letos codes as key and the language status as value.
        /// </returns>
        public IDictionary<string, int> CheckLanguage(byte[] isoLanguageCode)
        {
            // Rejected here so that a null shows up as ArgumentNullException naming the parameter.
            // Any array length, including empty, is passed on as is.
            if (isoLanguageCode == null)
            {
                throw new ArgumentNullException("isoLanguageCode");
            }

            return WAPlinkCommandImpl.CheckLanguage(this, isoLanguageCode);
        }

        /// <summary>
        ///   This command can be invoked by the mobile app to read the RSSI value per channel.
        ///   The corresponding response contains the list of RSSI values per channel
        ///   of the best detected RSSI value.
        /// </summary>
        /// <returns>
        ///   Returns a using the best 3 channel numbers as key and the respective channel values as value.
        /// </returns>
        public IDictionary<string, int> ReadRssiValues()
        {
            return WAPlinkCommandImpl.ReadRssiValues(this);
        }

        /// <summary>
        ///   Reads requested configuration data from a flash partition.
        /// </summary>
        /// <param name="types">
        ///   A list of configuration identifiers.
        /// </param>
        /// <returns>
        ///   A list of configuration items requested from flash.
        /// </returns>
        public IList<ConfigItem> ReadData(ICollection<ushort> types)
        {
            // Null is rejected. An empty collection is passed to the command unchanged.
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }

            return WAPlinkCommandImpl.ReadData(this, types);
        }

        /// <summary>
        ///   Reads requested configuration data from a flash partition.
        /// </summary>
        /// <param name="types">
        ///   A list of configuration identifiers.
        /// </param>
        /// <returns>
        ///   A list of configuration items requested from flash.
        /// </returns>
        public IList<ConfigItem> ReadData(ICollection<ushort> types, uint currentPct, int currentStep, int totalNbOfSteps, Platform.Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            // Only types is checked. The progress arguments, including callBackProcedure, reach
            // the command as given.
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }

            return WAPlinkCommandImpl.ReadData(this, types, currentPct, currentStep, totalNbOfSteps, callBackProcedure);
        }

        /// <summary>
        ///   Reads requested configuration data from a flash partition.
        /// </summary>
        /// <param name="type">
        ///   A configuration identifier.
        /// </param>
        /// <returns>
        ///   A configuration item requested from flash.
        /// </returns>
        public ConfigItem ReadData(ushort type)
        {
            // type is a value type, so no null check applies. Callers such as
            // SaturnDeviceTX14.IsISRU treat a null result as a failed read.
            return WAPlinkCommandImpl.ReadData(this, type);
        }

        /// <summary>
        ///   Caches and writes configuration items to flash partition.
        /// </summary>
        /// <param name="items">
        ///   A collection of configuration items.
        /// </param>
        /// <returns>An operation status value.</returns>
        public int WriteData(ICollection<ConfigItem> items)
        {
            // Only the collection itself is checked. Null entries inside it still go to the
            // command.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            return WAPlinkCommandImpl.WriteData(this, items);
        }

        /// <summary>
        ///   Sets value of specified configuration item.
        /// </summary>
        /// <param name="item">
        ///   A reference to configuration item.
        /// </param>
        /// <returns>
        ///   True, in case of success, otherwise - false.
        /// </returns>
        public bool WriteData(ConfigItem item)
        {
            // The single-item write returns a bool, unlike the int status of the collection
            // overload.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return WAPlinkCommandImpl.WriteData(this, item);
        }

        /// <summary>
        ///   Writes cached configuration data to given flash partition.
        /// </summary>
        /// <param name="type">
        ///   A type of flash to write. TestFlash, SecondSegment, Non_WFU or MassData.
        /// </param>
        /// <returns>True, if the operation accepted successfully, false otherwise.</returns>
        public bool CommitData(FlashPartitionType type)
        {
            // Call after WriteData. The partition value is passed on without being checked against
            // the four listed.
            return WAPlinkCommandImpl.CommitData(this, type);
        }

        /// <summary>
        ///    Read cluster of monitoring entries from device.
        /// </summary>
        /// <param name="startPosition">Position of first data item to read (like most lists in this class, the first position is 0)</param>
        /// <param name="count">How many entries to read. If the value is more than currently available, all available records will be returned (if any)</param>
        /// <returns>A list of monitoring records, actual list length may be shorter then "count" argument specifies.</returns>
        public IList<MonitoringRecord> GetMonitoringLogs(int startPosition, int count)
        {
            // Neither argument is checked here. Negative or zero values go to the command as
            // given.
            return WAPlinkCommandImpl.GetMonitoringLogs(this, startPosition, count);
        }

        /// <summary>
        ///   Erase all entries in monitoring log.
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///    False, otherwise.
        /// </returns>
        public bool EraseMonitoringLogs()
        {
            return WAPlinkCommandImpl.EraseMonitoringLogs(this);
        }

        /// <summary>
        ///    Read cluster of usage time entries from device.
        /// </summary>
        /// <param name="startPosition">Position of first data item to read (like most lists in this class, the first position is 0)</param>
        /// <param name="count">How many entries to read. If the value is more than currently available, all available records will be returned (if any)</param>
        /// <returns>A list of usage time records, actual list length may be shorter then "count" argument specifies.</returns>
        public IList<UsageTimeRecord> GetUsageTimeLogs(int startPosition, int count)
        {
            return WAPlinkCommandImpl.GetUsageTimeLogs(this, startPosition, count);
        }

        /// <summary>
        ///   Erase all entries in usage time log.
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///    False, otherwise.
        /// </returns>
        public bool EraseUsageTimeLogs()
        {
            return WAPlinkCommandImpl.EraseUsageTimeLogs(this);
        }

        /// <summary>
        ///   This command is send by the mobile app to initiate detection of AIDs and CIs.
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///   False, otherwise.
        /// </returns>
        public bool DetectionStart()
        {
            return WAPlinkCommandImpl.DetectionStart(this);
        }

        /// <summary>
        ///   This command is send by the mobile app to cancel a started detection of devices. 
        /// </summary>
        /// <returns>
        ///   True, if the operation completed successfully,
        ///   False, otherwise.
        /// </returns>
        public bool DetectionCancel()
        {
            return WAPlinkCommandImpl.DetectionCancel(this);
        }
        
        /// <summary>
        ///   This command is send by the mobile app to get the list of detected devices.
        ///   The first device always is the sender of the list.
        /// </summary>
        /// <returns>
        ///   DetectionStatus data structure, 
        ///   containing list of detected devices.
        /// </returns>
        public DetectionStatus DetectionList()
        {
            return WAPlinkCommandImpl.DetectionList(this);
        }

        /// <summary>
        ///   This command is used to exchange specific data
        ///   between Relay Device and WallPilot.
        /// </summary>
        /// <param name="data">a stream of frequency values</param>
        /// <param name="answerLength">length of the answer of WP</param>
        /// <returns>True, if the operation completed successfully, otherwise - false.</returns>
        public bool RelaySend(ushort[] data, byte answerLength)
        {
            // Only null is rejected. answerLength is a byte, so an answer of at most 255 can be
            // requested.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            return WAPlinkCommandImpl.RelaySend(this, data, answerLength);
        }

        /// <summary>
        ///   This command is used to exchange specific data 
        ///   between Relay Device and WallPilot 
        ///   as well as to read the field strengths in all RF channels. 
        ///   It is called right after Relay Send command.
        /// </summary>
        /// <param name="length">the maximal readout time in ms</param>
        /// <returns>RelayStatus structure</returns>
        public RelayStatus RelayReceive(byte length)
        {
            // Device firmware at version 1.3.8 or later gets ChannelNoise, RssiPreamble and
            // RssiFreeze forced to 0 after the read, whatever the device sent. Older firmware
            // keeps them as received. Taking CompareVersionWith as zero or more for
            // equal-or-newer, 1.3.8 and 1.4.0 are zeroed, while 1.3.7 is returned untouched.
            RelayStatus result = WAPlinkCommandImpl.RelayReceive(this, length);

            if (AccessoryInfo.CompareVersionWith(1, 3, 8) >= 0)
            {
                result.ChannelNoise = 0;
                result.RssiPreamble = 0;
                result.RssiFreeze = 0;
            }

            // On newer firmware a caller cannot tell these zeroed fields from a measured zero,
            // since the same result is returned either way.
            return result;
        }

        /// <summary>
        ///   This command is send by the mobile app to reboot the device. 
        /// </summary>
        /// <param name="type">
        ///   A reboot mode, normal, into factory application or into boot loader. 
        /// </param>
        /// Returns: TRUE on success, FALSE on negative response, on protocol or whatever error.
        public bool RebootInMode(RebootType type)
        {
            // PendingReboot is set before the command is sent. It stays set even when the command
            // returns false or throws, so every later Dispose call leaves isDisposed false. This
            // class never clears the flag again.
            PendingReboot = true;
            // Normal sends mode byte 0x01 and BootLoader sends 0x02. Every other RebootType value,
            // including a factory-application mode, falls back to 0x01, which is a normal reboot.
            switch (type)
            {
                case RebootType.Normal:
                    // This overload always passes false for bLeaveIOHandleOpened. Use the
                    // two-argument overload to keep the handle open.
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01, false);
                case RebootType.BootLoader:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x02, false); // bLeaveIOHandleOpened = false
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01, false); // bLeaveIOHandleOpened = false
            }
        }

        /// <summary>
        ///   This command is send by the mobile app to reboot the device. 
        /// </summary>
        /// <param name="type">
        ///   A reboot mode, normal, into factory application or into boot loader. 
        /// </param>
        /// <param name="bLeaveIOHandleOpened"> for WallPilot Transmitter 14 only </param>		
        /// Returns: TRUE on success, FALSE on negative response, on protocol or whatever error.
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            // Uses the same mode mapping and the same early PendingReboot as the one-argument
            // overload. Only the handle flag is passed through unchanged.
            PendingReboot = true;
            switch (type)
            {
                case RebootType.Normal:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01, bLeaveIOHandleOpened);
                case RebootType.BootLoader:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x02, bLeaveIOHandleOpened);
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01, bLeaveIOHandleOpened);
            }
        }

        /// <summary>
        ///   Loads an overlay file for the target device. 
        /// </summary>
        /// <param name="fileName">
        ///   A string containing full path to the overlay file.
        /// </param>
        /// <returns>
        ///   An overlay object.
        /// </returns>
        public Overlay LoadOverlay(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }

            // A new Overlay is built on every call over the underlying HidDevice, not over this
            // wrapper. The path is only checked for null here, not for existence.
            return new Overlay(HidDevice, fileName);
        }

        public WFURelay RelayWFU
        {
            get
            {
                // Created on first access and then reused for the life of this object. Dispose
                // does not release it.
                if (_relayWFU == null)
                    _relayWFU = new WFURelay(this);
                return _relayWFU;
            }
        }

        public WACPRelay RelayWACP
        {
            get
            {
                // Follows the same create-once rule as RelayWFU.
                if (_relayWACP == null)
                    _relayWACP = new WACPRelay(this);
                return _relayWACP;
            }
        }

        /// <summary>
        ///   Gets the identifier of the relay device.
        /// </summary>
        public uint RelayID
        {
            // The relay identifier is the base-class Id, so the two never differ.
            get { return Id; }
        }

        #endregion
    }       
}
