namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    using System;
    using System.Collections.Generic;
    using Interface.Classes;
    using Interface.Protocols.HID;
    using Interface.Protocols.Overlay.Types;
    using Interface.Protocols.WAPLink.Types.Configuration;
    using Interface.Protocols.WAPLink.Types.Log;
    using Common;

    /// <summary>
    ///   Represents an abstraction for physical WallPilotD device
    ///   and provides access to its functionality. Supports any version of WallPilotD device software.
    /// </summary>
    public class WallPilotDDevice : ARM9Device, IConfigurationClass, IWAPlinkBaseClass, IElrotoDevice, IUsageLogClass, IRebootClass, IOverlayClass, IDisposable
    {
        #region Fields

        /// <summary>
        ///   Specifies whether the device is disposed or not.
        /// </summary>
        protected bool isDisposed = false;

        #endregion

        #region Construction / Destruction

        /// <summary>
        ///   Internal constructor initializes internal state of the device.
        /// </summary>
        /// <param name="hidDevice">
        ///   This parameter contains an opened handle to physical device.
        /// </param>
        internal WallPilotDDevice(HidDevice hidDevice) : base(hidDevice)
        {
            // Starts false so that Dispose can mark the device disposed until a reboot is
            // requested.
            PendingReboot = false;
        }

        /// <summary>
        ///   Destruct the device and free all resources allocated.
        /// </summary>
        ~WallPilotDDevice()
        {
            // The finalizer reuses Dispose, so the PendingReboot rule applies during garbage
            // collection too.
            Dispose();
        }

        /// <summary>
        ///   Dispose the device and free all resources allocated.
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets isDisposed, so the finalizer may call it. After a reboot request
            // it does nothing.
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
            get { return ElrotoDeviceType.WallPilotD; }
        }

        /// <summary>
        ///   Gets the type description of the device.
        /// </summary>
        public override string TypeDescription
        {
            get { return "Elroto WallPilotD"; }
        }

        #endregion

        #region Public Functions

        public override string ToString()
        {
            // A null serial number yields "WallPilotD ", since concatenation treats null as empty.
            return "WallPilotD " + AccessoryInfo.DeviceSerialNumber;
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
            // The defaults are a timeout of 1000 and TestValue.Ping. The constant cast fails to
            // compile if that value does not fit in a byte.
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
            // timeout is a ushort, capped at 65535.
            return WAPlinkCommandImpl.Ping(this, timeout, testValue);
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
            // Null is rejected so it surfaces as ArgumentNullException. An empty collection still
            // goes to the command.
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
            // Only types is checked. The progress arguments reach the command as given.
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
            // No null check applies to a value-type identifier. The command's result is returned
            // as is.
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
            // Only the collection is checked, not its entries.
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
            // Returns a bool, unlike the int status of the collection overload.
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
            // Call after WriteData. The partition value is not checked here.
            return WAPlinkCommandImpl.CommitData(this, type);
        }

        /// <summary>
        ///    Read cluster of usage time entries from device.
        /// </summary>
        /// <param name="startPosition">Position of first data item to read (like most lists in this class, the first position is 0)</param>
        /// <param name="count">How many entries to read. If the value is more than currently available, all available records will be returned (if any)</param>
        /// <returns>A list of usage time records, actual list length may be shorter then "count" argument specifies.</returns>
        public IList<UsageTimeRecord> GetUsageTimeLogs(int startPosition, int count)
        {
            // Neither argument is validated here. Negative or zero values go to the command
            // unchanged.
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
        ///   This command is send by the mobile app to reboot the device. 
        /// </summary>
        /// <param name="type">
        ///   A reboot mode, normal, into factory application or into boot loader. 
        /// </param>
        /// Returns: TRUE on success, FALSE on negative response, on protocol or whatever error.
        public bool RebootInMode(RebootType type)
        {
            // PendingReboot is set before the command and stays set even if the command returns
            // false or throws. From then on Dispose leaves isDisposed false, and this class never
            // clears the flag.
            PendingReboot = true;
            // Normal maps to 0x01 and BootLoader to 0x02. Any other RebootType value falls back to
            // 0x01, a normal reboot.
            switch (type)
            {
                case RebootType.Normal:
                    // This overload always passes false for bLeaveIOHandleOpened.
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01, false);
                case RebootType.BootLoader:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x02, false); // bLeaveIOHandleOpened = false
                default:
                    return WAPlinkCommandImpl.RebootInMode(this, 0x01,  false); // bLeaveIOHandleOpened = false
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
            // Same mapping and early PendingReboot as the one-argument overload, with the handle
            // flag passed through.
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

            // A new Overlay is built on every call over the underlying HidDevice. The path is
            // checked only for null.
            return new Overlay(HidDevice, fileName);
        }

        #endregion
    }
}
