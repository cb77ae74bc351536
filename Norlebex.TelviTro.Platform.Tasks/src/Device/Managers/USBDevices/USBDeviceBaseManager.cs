/*
 * Wraps one USB-attached device, chosen by an internal id, and runs operations on it: reading and
 * writing named configuration items, capturing and restoring the whole configuration image,
 * rebooting into a chosen mode, managing Roger licenses, synchronizing a product, and putting the
 * device into ship mode. No device object is stored. Every call fetches the current instance from
 * the USBDeviceMonitor singleton by InternalID and casts it to the capability interface that
 * operation needs. Failures come back either as null, empty or false, or as a typed exception
 * whose failure code names the cause. Restoring data, removing a license and changing the network
 * ID all end with RebootDevice, which first waits for the device to be seen again and, for two
 * device types, commits configuration flash before the reboot command is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Norlebex.TelviTro.Platform.Device.Devices;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Devices.ARM9;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;

using System.IO;
using System.Threading;
using System.Globalization;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Managers.USBDevices
{
    //Definition of the class used for device related operations for USB-HID devices.
    public class USBDeviceBaseManager : IDisposable
    {
        //The service mode item name. The item is little endian unsigned 8 bit before FW2.4, and boolean since FW2.4
        protected const string ServiceModeItemName = "serviceMode";
        //The serial number item name. The item is a null terminate char array (except the characteres)
        protected const string SerialNumberItemName = "DisplayedSerialNumber";
        //Deprecated serial number item name. The item is a null terminate char array (except the characteres)
        protected const string previousSerialNumberItemName = "elrotoSerialNumber";
        //The factory serial number item name. The item is a null terminate char array (except the characteres)
        protected const string FactorySerialNumberItemName = "FactorySerialNumber";
        //The network ID item name. The item is little endian unsigned integer 32 bit.
        protected const string NetworkIDItemName = "NetworkId";
        //Device type item name. The item is little endian unsigned integer 16 bit.
        protected const string DeviceTypeItemName = "DeviceType";
        //The easy gain level item name. The item is signed 8 bit.
        protected const string EasyGainVolumeItemName = "EasyGainVolume";
        //The external accessory volume item name. The item is signed 8 bit.
        protected const string ExtAudioVolumeItemName = "ExtAudioVolume";
        //The external input gain on digital servive field. The item is signed 8 bit.
        protected const string ExtInputGainOnDSFItemName = "extInputGainLevelOfDSF";
        //The external device hardware version. The item is 2 bytes array.
        protected const string HardwareVersionItemName = "hardwareVersion";
        //The product name. The item is string array.
        protected const string ProductNameItemName = "ProductName";

        //The maximum number of attemps for a given operation
        protected const int MaxAttempts = 100;
        //The maximum number of attemps for re-detect after a REBOOT issued
        protected const int MaxReDetectAttempts = 60;
        //The delay between 2 re-detect
        protected const int ReDetectDelay = 250;
        //The delay for reboot wait
        protected const int RebootDelay = 2000;

        //Internal identifier valid for this lifetime object. Used to uniquely identify an instance of a selected device
        protected UInt32 InternalID { get; set; }

        //Gets the current device instance associated to this manager. 
        public IElrotoDevice CurrentDevice
        {
            // Each read of this property asks the monitor again. Two reads can therefore return
            // different objects, or null once the device has gone. RebootDevice copies the result
            // into a local because it must pass one instance by reference.
            get
            {
                // The only difference from CurrentDeviceInBLMode is that this flag is false here.
                // Whatever the monitor writes back through the reference is discarded.
                bool bJustInBLMode = false;
                return USBDeviceMonitor.GetInstance().GetUSBDevice(InternalID, ref bJustInBLMode);
            }
        }

        //Gets the current device instance associated to this manager when is in BOOTLOADER mode (only for ARM9 based devices
        public IElrotoDevice CurrentDeviceInBLMode
        {
            // This is the same lookup with the flag set to true. The ARM9 hardware-version readers
            // depend on it returning an ARM9BootloaderDevice. A null result, or a device of any
            // other type, makes those readers return an empty string.
            get
            {
                bool bJustInBLMode = true;
                return USBDeviceMonitor.GetInstance().GetUSBDevice(InternalID, ref bJustInBLMode);
            }
        }

        //Standard constructor requiring the internal id of the device
        public USBDeviceBaseManager(UInt32 internalID)
        {
            // The id is only stored. Nothing checks here that a device with this id exists, so a
            // wrong id shows up later as a null CurrentDevice.
            this.InternalID = internalID;
        }

        //Dispose method required by the interface implementation by current implementation.
        public void Dispose()
        {
            //Ressources deletion
            Database.DeleteTemporaryFolder();
        }

        #region Public Triggered action for USB-HID device
        //Force the given UINT32 INTERNAL_ID identified device to reboot to bootloader or application mode according to specific rules.
        public void RebootDevice(RebootType rebootMode)
        {
            // Runs four stages in a fixed order: the monitor must exist, the device must be
            // detected again, NuCare devices commit their configuration, and then the monitor
            // sends the reboot. The first failing stage throws a RebootDeviceException with its
            // own failure code. lastConnectionError is filled by the monitor's RebootDevice and
            // quoted as the root cause.
            StringBuilder lastConnectionError = new StringBuilder();


            // This is checked first because re-detection, the commit and the reboot call all go
            // through this singleton.
            if (USBDeviceMonitor.GetInstance() == null)
            {
                //USBEventSource internal object is not valid
                StringBuilder errorMsg = new StringBuilder();
                if (CurrentDevice != null)
                {
                    errorMsg.AppendFormat(" RebootDevice() Reboot device failed. Cannot re-detect targeted device {0}/{1} in mode {2}. Device monitoring is not possible actually.",
                        CurrentDevice.HidProduct, CurrentDevice.TypeDescription, rebootMode.ToString());
                }
                else
                {
                    errorMsg.AppendFormat(" RebootDevice() Reboot device failed. Cannot re-detect targeted device in mode {0}. Device monitoring is not possible actually.",
                        rebootMode.ToString());
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.MonitoringUnavailable, errorMsg.ToString());
            }

            //In order to reboot a device, it must detect it back in re-detect mode (before actual reboot), so We force device re-detection mechanism
            bool failed = true;
            // The loop runs at most MaxReDetectAttempts + 1 = 61 times (0 through 60 inclusive)
            // and stops at the first non-null lookup. Each miss sleeps ReDetectDelay, so a device
            // that never appears costs about 61 × 250 ms ≈ 15.25 s before ReDetectionFailed is
            // thrown.
            for (int reDetectAttempt = 0; reDetectAttempt <= MaxReDetectAttempts && failed; reDetectAttempt++)
            {
                if (CurrentDevice != null)
                    failed = false;
                else
	            {
        		    Thread.Sleep(ReDetectDelay);
	            }
            }
            //Check re-detection failure
            if (failed)
            {
                StringBuilder errorMsg = new StringBuilder();
                // The message lists every device the monitor currently holds, with its index, type
                // description and id. The log then shows which devices were present when the
                // target could not be found.
                errorMsg.AppendFormat(" RebootDevice() Current device instance doesn't exist anymore. Check monitoring thread state. Nb. of detected devices:{0} and targeted reboot mode was '{1}'.",
                    USBDeviceMonitor.Devices.Count, rebootMode.ToString());
                if (USBDeviceMonitor.Devices.Count > 0)
                {
                    for (int i = 0; i < USBDeviceMonitor.Devices.Count; i++)
                    {
                        errorMsg.AppendFormat(" Device#{0} is '{1}' with ID#'{2}'.", i,
                        USBDeviceMonitor.Devices[i].TypeDescription, USBDeviceMonitor.Devices[i].Id);
                    }
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.ReDetectionFailed, errorMsg.ToString());
            }

            // The instance is copied into a local because the monitor's RebootDevice takes it by
            // reference. The type test on the next line reads CurrentDevice again.
            IElrotoDevice currentDevice = CurrentDevice;
            // Only NuCareDevice and NuCareDeviceOTE enter this branch, which commits pending
            // configuration to ConfigDataFlash before the reboot. Every other device type skips
            // straight to the reboot command.
            if ((Array.IndexOf(new ElrotoDeviceType[] { ElrotoDeviceType.NuCareDevice, ElrotoDeviceType.NuCareDeviceOTE }, CurrentDevice.Type) != -1))
            {
                // A NuCare device that does not implement IConfigurationClass ends with
                // ReDetectionFailed rather than a dedicated code.
                IConfigurationClass configDevice = (this.CurrentDevice as IConfigurationClass);
                if (configDevice == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.Append(" No device with matching internal configuration class was found.");

                    //Notify for problem when reached max retries
                    throw new RebootDeviceException(RebootDeviceException.Failure.ReDetectionFailed, errorMsg.ToString());
                }
                // If CommitData returns false, no reboot is sent and the method throws
                // CommitActionFailed with an empty message.
                if (!configDevice.CommitData(FlashPartitionType.ConfigDataFlash))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    //Notify for problem when failed
                    throw new RebootDeviceException(RebootDeviceException.Failure.CommitActionFailed, errorMsg.ToString());
                }
            }

            //Now we can inject the Reboot command to the device

            if (!USBDeviceMonitor.GetInstance().RebootDevice(ref currentDevice, rebootMode, ref lastConnectionError))
            {
                //Reset fail so much...
                StringBuilder errorMsg = new StringBuilder();
                // By this point the monitor has already done its own retries. The device is looked
                // up again only to put its HID product in the message, and lastConnectionError
                // supplies the cause.
                if (CurrentDevice != null)
                {
                    errorMsg.AppendFormat(" Attempt to reboot failed. Reached maximum number of retries, without success (hooking back the device {0} in mode {1}). Root cause: {2}",
                        CurrentDevice.HidProduct, rebootMode.ToString(), lastConnectionError.ToString());
                }
                else
                {
                    errorMsg.AppendFormat(" Attempt to reboot failed. Reached maximum number of retries, without success (hooking back the device in mode {0}). Root cause: {1}",
                        rebootMode.ToString(), lastConnectionError.ToString());
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.ConnectFailedInSelectedMode, errorMsg.ToString());
            }
        }

        //Progress callback version
        public void RebootDevice(RebootType rebootMode, uint currentPct, Int32 currentStep, Int32 totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            // Takes the same stages as the plain RebootDevice. In addition, the re-detection loop
            // reports progress, and the monitor call receives the progress parameters to report
            // its own. localStep counts loop passes. localLastPct keeps the last computed share so
            // the callback fires only when that share grows.
            StringBuilder lastConnectionError = new StringBuilder();
            uint localPct = 0;
            uint localLastPct = 0;
            uint localStep = 0;


            // The unavailable-monitor check and the messages match the plain overload, without its
            // method-name prefix.
            if (USBDeviceMonitor.GetInstance() == null)
            {
                //USBEventSource internal object is not valid
                StringBuilder errorMsg = new StringBuilder();
                if (CurrentDevice != null)
                {
                    errorMsg.AppendFormat(" Reboot device failed. Cannot re-detect targeted device {0}/{1} in mode {2}. Device monitoring is not possible actually.",
                        CurrentDevice.HidProduct, CurrentDevice.TypeDescription, rebootMode.ToString());
                }
                else
                {
                    errorMsg.AppendFormat(" Reboot device failed. Cannot re-detect targeted device in mode {0}. Device monitoring is not possible actually.",
                        rebootMode.ToString());
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.MonitoringUnavailable, errorMsg.ToString());
            }

            //In order to reboot a device, it must detect it back in re-detect mode (before actual reboot), so We force device re-detection mechanism
            bool failed = true;
            // The bound is the same as in the plain overload: at most 61 passes, each miss
            // sleeping 250 ms, about 15.25 s in the worst case.
            for (int reDetectAttempt = 0; reDetectAttempt <= MaxReDetectAttempts && failed; reDetectAttempt++)
            {
                if (CurrentDevice != null)
                    failed = false;
                else
	            {
        		    // The sleep comes before the progress update, so each missed pass waits 250 ms
        		    // before its progress is computed.
        		    Thread.Sleep(ReDetectDelay);
	            }

                //Report progress approximately
                if (callBackProcedure != null)
                {
                    // The step counts every pass, including the one that finds the device, and no
                    // progress is computed when callBackProcedure is null.
                    localStep++;
                    // The step is scaled to 0–100 over MaxReDetectAttempts in integer arithmetic,
                    // then divided by totalNbOfSteps, so this phase adds at most 100 /
                    // totalNbOfSteps to currentPct. Example with totalNbOfSteps = 4: on the third
                    // pass 300 / 60 = 5 and 5 / 4 = 1, giving a callback at currentPct + 1.
                    // totalNbOfSteps must be non-zero, or the division throws.
                    localPct = (UInt32)(localStep * 100 / MaxReDetectAttempts);
                    localPct = (UInt32)(localPct / (UInt32)totalNbOfSteps);
                    // Because of integer truncation, a device found on the first pass gives 100 /
                    // 60 = 1 and then 1 / 4 = 0, so no callback is made. localLastPct is updated
                    // on every pass whether or not the callback ran.
                    if (localPct > localLastPct)
                        callBackProcedure(currentPct + localPct, "Rebooting device");
                    localLastPct = localPct;
                }

            }
            //Check re-detection failure
            if (failed)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat(" Current device instance doesn't exist anymore. Check monitoring thread state. Nb. of detected devices:{0} and targeted reboot mode was '{1}'.",
                    USBDeviceMonitor.Devices.Count, rebootMode.ToString());
                if (USBDeviceMonitor.Devices.Count > 0)
                {
                    for (int i = 0; i < USBDeviceMonitor.Devices.Count; i++)
                    {
                        errorMsg.AppendFormat(" Device#{0} is '{1}' with ID#'{2}'.", i,
                        USBDeviceMonitor.Devices[i].TypeDescription, USBDeviceMonitor.Devices[i].Id);
                    }
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.ReDetectionFailed, errorMsg.ToString());
            }

            IElrotoDevice currentDevice = CurrentDevice;
            // The NuCare commit step is the same as in the plain overload: it requires
            // IConfigurationClass and aborts with CommitActionFailed if CommitData returns false.
            if ((Array.IndexOf(new ElrotoDeviceType[] { ElrotoDeviceType.NuCareDevice, ElrotoDeviceType.NuCareDeviceOTE }, CurrentDevice.Type) != -1))
            {
                IConfigurationClass configDevice = (this.CurrentDevice as IConfigurationClass);
                if (configDevice == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.Append(" No device with matching internal configuration class was found.");

                    //Notify for problem when reached max retries
                    throw new RebootDeviceException(RebootDeviceException.Failure.ReDetectionFailed, errorMsg.ToString());
                }
                if (!configDevice.CommitData(FlashPartitionType.ConfigDataFlash))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    //Notify for problem when failed
                    throw new RebootDeviceException(RebootDeviceException.Failure.CommitActionFailed, errorMsg.ToString());
                }
            }

            //Now we can inject the Reboot command to the device

            if (!USBDeviceMonitor.GetInstance().RebootDevice(ref currentDevice, rebootMode, ref lastConnectionError,
                currentPct, currentStep, totalNbOfSteps, callBackProcedure))
            {
                //Reset fail so much...
                StringBuilder errorMsg = new StringBuilder();
                // Failure reporting matches the plain overload. The progress parameters only
                // affect what the monitor reports while reconnecting.
                if (CurrentDevice != null)
                {
                    errorMsg.AppendFormat(" Attempt to reboot failed. Reached maximum number of retries, without success (hooking back the device {0} in mode {1}). Root cause: {2}",
                        CurrentDevice.HidProduct, rebootMode.ToString(), lastConnectionError.ToString());
                }
                else
                {
                    errorMsg.AppendFormat(" Attempt to reboot failed. Reached maximum number of retries, without success (hooking back the device in mode {0}). Root cause: {1}",
                        rebootMode.ToString(), lastConnectionError.ToString());
                }
                //Notify for problem when reached max retries
                throw new RebootDeviceException(RebootDeviceException.Failure.ConnectFailedInSelectedMode, errorMsg.ToString());
            }
        }

        //Changes the displayed (user visible) part of the device serial number
        public bool SetDisplayedSerialNumber(string newSerialNumber)
        {
            // Tries the DisplayedSerialNumber item first and falls back to the older item name
            // when the layout lacks it. The string is converted to the type of the item's current
            // value before writing. The result is false rather than an exception on any failure.
            return SetItem(SerialNumberItemName, previousSerialNumberItemName, newSerialNumber);
        }

        //Get the displayed (user visible) part of the device serial number
        public string GetDisplayedSerialNumber()
        {
            // An unreadable item gives an empty string, the same as a device with no serial set.
            // The value is trimmed of surrounding whitespace.
            ConfigItem configItem = GetItem(SerialNumberItemName);
            if (configItem == null)
                return string.Empty;

            return (configItem.StringValue.Trim());
        }
        //Get the hardware version of the device
        public string GetRawHardwareVersionNumber()
        {
            // Returns the item's StringValue as stored, with no trimming or byte reordering,
            // unlike GetFormattedHardwareVersionNumber.
            ConfigItem configItem = GetItem(HardwareVersionItemName);
            if (configItem == null)
                return string.Empty;

            return (configItem.StringValue);
        }


        //Get the hardware version of the device
        public string GetFormattedHardwareVersionNumber()
        {
            // The first two data bytes are printed as bytes[1].bytes[0]. For example, Data {0x05,
            // 0x02} gives "2.5". Data shorter than two bytes throws IndexOutOfRangeException,
            // which is not caught here.
            ConfigItem configItem = GetItem(HardwareVersionItemName);
            if (configItem == null)
                return string.Empty;
            byte[] bytes = configItem.Data;
            return (string.Format(CultureInfo.InvariantCulture, "{0}.{1}", bytes[1], bytes[0]));
        }



        //Get the hardware version of the device
        public string GetRawHardwareVersionNumberInARM9BLMode()
        {
            // The version is read from the bootloader's protected data rather than from the
            // configuration database. ToString prints the whole value, so a numeric 0x0205 becomes
            // "517".
            ARM9BootloaderDevice configDevice = this.CurrentDeviceInBLMode as ARM9BootloaderDevice;
            if (configDevice != null)
            {
                return (configDevice.ReadProtectedData().hardware_version.ToString());
            }
            else
                return string.Empty;
        }


        //Get the hardware version of the device
        public string GetFormattedHardwareVersionNumberInARM9BLMode()
        {
            ARM9BootloaderDevice configDevice = this.CurrentDeviceInBLMode as ARM9BootloaderDevice;
            if (configDevice != null)
            {
                // BitConverter.GetBytes follows host byte order. On a little-endian host bytes[0]
                // is the low byte, so 0x0205 gives "2.5", the same major.minor layout used for the
                // configuration item.
                byte[] bytes = BitConverter.GetBytes(configDevice.ReadProtectedData().hardware_version);
                return (string.Format(CultureInfo.InvariantCulture, "{0}.{1}", bytes[1], bytes[0]));
            }
            else
                return string.Empty;
        }

        //Get the factory (internal) part of the device serial number
        public string GetFactorySerialNumber()
        {
            // Unlike GetDisplayedSerialNumber, the value is returned untrimmed. Any read failure
            // gives an empty string.
            ConfigItem configItem = GetItem(FactorySerialNumberItemName);
            if (configItem == null)
                return string.Empty;

            return (configItem.StringValue);
        }

        //Sets the network id (for Wimbledon systems)
        public bool SetNetworkID(UInt32 newNetworkID)
        {
            // The UInt32 is converted to the runtime type of the stored item's current value
            // before writing. Any failure returns false.
            return SetItem(NetworkIDItemName, previousSerialNumberItemName, newNetworkID);
        }

        //Gets the network id (for Wimbledon systems)
        public UInt32 GetNetworkID()
        {
            // Returns 0 when the item cannot be read, holds no value, or is not typed UINT32. A
            // stored id of 0 therefore looks the same as a failed read, and SynchronizeAProduct
            // compares against this value.
            ConfigItem configItem = GetItem(NetworkIDItemName);
            if (configItem == null || configItem.Value == null || configItem.ItemType != ConfigItemType.UINT32)
                return 0;

            return (Convert.ToUInt32(configItem.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        //Gets the device type
        public UInt32 GetDeviceType()
        {
            // Follows the same pattern as GetNetworkID but requires a UINT16 item, widened to
            // UInt32. 0 also stands for "missing or wrong type".
            ConfigItem configItem = GetItem(DeviceTypeItemName);
            if (configItem == null || configItem.Value == null || configItem.ItemType != ConfigItemType.UINT16)
                return 0;

            return (Convert.ToUInt16(configItem.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        //Captures the database (aka configuration settings) memory image.
        public byte[] CaptureDatabase()
        {
            // Returns null when the device has no configuration interface, when the index list is
            // null, or when any exception occurs. Otherwise it returns the exported image bytes.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return null;
                }

                using (MemoryStream tempStream = new MemoryStream())
                {
                    ICollection<UInt16> indexes = ConfigItems.GetItemIndexes(configDevice, "", false);
                    if (indexes == null)
                    {
                        return null;
                    }

                    //Patch to ensure the reading is performed in the order of increasing indexes.
                    List<UInt16> newList = new List<UInt16>();
                    // The indexes are copied into a List because ICollection has no Sort. Sorting
                    // ascending makes ReadData go through the items in index order, so {7, 2, 5}
                    // is read as 2, 5, 7.
                    newList.AddRange(indexes);
                    newList.Sort();

                    ICollection<ConfigItem> items = configDevice.ReadData(newList);

                    // RestoreDatabase passes an image of this kind to
                    // ConfigItems.ImportConfiguration.
                    ConfigItems.ExportConfiguration(configDevice, tempStream, items);

                    // ToArray returns a copy of the written bytes, taken before the using block
                    // disposes the stream.
                    return tempStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the layout query, the reads or the export ends in null, like
                // the other failure paths. Callers cannot tell the causes apart.
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append("Could not capture data.");
                return null;
            }
        }

        //Captures the database (aka configuration settings) memory image.
        public byte[] CaptureDatabase(uint currentPct, Int32 currentStep, Int32 totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            // Identical to CaptureDatabase except that ReadData receives the progress parameters
            // and reports while it reads.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return null;
                }

                using (MemoryStream tempStream = new MemoryStream())
                {
                    ICollection<UInt16> indexes = ConfigItems.GetItemIndexes(configDevice, "", false);
                    if (indexes == null)
                    {
                        return null;
                    }

                    //Patch to ensure the reading is performed in the order of increasing indexes.
                    List<UInt16> newList = new List<UInt16>();
                    newList.AddRange(indexes);
                    newList.Sort();

                    // Progress during capture comes from ReadData alone. The sorting and export
                    // steps report nothing.
                    ICollection<ConfigItem> items = configDevice.ReadData(newList, currentPct, currentStep, totalNbOfSteps, callBackProcedure);

                    ConfigItems.ExportConfiguration(configDevice, tempStream, items);

                    return tempStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append("Could not capture data.");
                return null;
            }
        }

        //Restores the database (aka configuration settings) memory image.
        public void RestoreDatabase(byte[] data)
        {
            // Proceeds in order: validate the input, resolve the device, import and write each
            // writable item, then reboot. A null array is rejected as BinaryDataMissing. An empty
            // array is not rejected here and goes on to the import.
            if (data == null)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append(" Invalid input stream given.");
                throw new RestoreDataException(RestoreDataException.Failure.BinaryDataMissing, errorMsg.ToString());
            }

            // A device without IConfigurationClass fails before anything is parsed or written, so
            // the device is untouched.
            IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
            if (configDevice == null)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append(" No device with matching internal configuration class was found.");
                throw new RestoreDataException(RestoreDataException.Failure.DeviceMissing, errorMsg.ToString());
            }

            try
            {
                using (MemoryStream srcStream = new MemoryStream(data))
                {
                    // The image is parsed against the device's layout. Only items not marked
                    // read-only are written back. A null or empty result writes nothing, yet the
                    // method still goes on to the reboot.
                    ConfigurationImportResult result = ConfigItems.ImportConfiguration(configDevice, srcStream);
                    if (result != null && result.Items != null && result.Items.Count > 0)
                    {
                        foreach (ConfigItem configItem in result.Items)
                        {
                            if (configItem.IsReadOnly == false)
                                configDevice.WriteData(configItem);
                        }
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                // Exceptions are mapped as follows: ArgumentNullException with ParamName "dev"
                // becomes DataTypeMismatch, and any other ArgumentNullException becomes
                // IntegrityError. ConfigException becomes DataInvalid, and everything else becomes
                // WriteFailed. The general Exception clause must stay last, since C# rejects a
                // catch clause placed after one that already covers its type.
                if (ex.ParamName == "dev")
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat(" The device type and dababase parameters stored don't match.{0}", ex.Message);
                    throw new RestoreDataException(RestoreDataException.Failure.DataTypeMismatch, errorMsg.ToString());
                }
                else
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat(" The memory stream used for device configuration layout reference couldn't be created.{0}", ex.Message);
                    throw new RestoreDataException(RestoreDataException.Failure.IntegrityError, errorMsg.ToString());
                }

            }
            catch (ConfigException ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat(" The device type and dababase parameters layout don't match.{0}", ex.Message);
                throw new RestoreDataException(RestoreDataException.Failure.DataInvalid, errorMsg.ToString());
            }
            catch (Exception ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat(" {0}", ex.Message);
                throw new RestoreDataException(RestoreDataException.Failure.WriteFailed, errorMsg.ToString());
            }

            // The reboot runs only after the import and write loop finished without throwing. A
            // RebootDeviceException is wrapped as RebootFailed with its Details, so callers know
            // the data was already written. Other exception types from RebootDevice pass through
            // unwrapped.
            try
            {
                //Datatbase has been restore.
                //Issue a command to restart device to ensure
                //the changes are live.
                RebootDevice(RebootType.ClickDecoderAndLoader);
            }
            catch (RebootDeviceException ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Data has been restored, but final device reboot failed.{0}", ex.Details);
                throw new RestoreDataException(RestoreDataException.Failure.RebootFailed, errorMsg.ToString());
            }
        }

        //Restores the database (aka configuration settings) memory image.
        public void RestoreDatabase(byte[] data, uint currentPct, Int32 currentStep, Int32 totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            // localStep counts processed items. localLastPct holds the last reported share so the
            // callback fires only when the share grows.
            uint localPct = 0;
            uint localLastPct = 0;
            uint localStep = 0;

            if (data == null)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append(" Invalid input stream given.");
                throw new RestoreDataException(RestoreDataException.Failure.BinaryDataMissing, errorMsg.ToString());
            }

            // The checks before writing match the plain RestoreDatabase: null data gives
            // BinaryDataMissing and a non-configurable device gives DeviceMissing.
            IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
            if (configDevice == null)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.Append(" No device with matching internal configuration class was found.");
                throw new RestoreDataException(RestoreDataException.Failure.DeviceMissing, errorMsg.ToString());
            }

            try
            {
                using (MemoryStream srcStream = new MemoryStream(data))
                {
                    ConfigurationImportResult result = ConfigItems.ImportConfiguration(configDevice, srcStream);
                    if (result != null && result.Items != null && result.Items.Count > 0)
                    {
                        foreach (ConfigItem configItem in result.Items)
                        {
                            if (configItem.IsReadOnly == false)
                                configDevice.WriteData(configItem);
                            // Progress advances for every item, including read-only ones that are
                            // not written. Example with 50 items and totalNbOfSteps = 2: after the
                            // 10th item, 1000 / 50 = 20 and 20 / 2 = 10, so the callback gets
                            // currentPct + 10. The last item gives 100 / 2 = 50. totalNbOfSteps
                            // must be non-zero.
                            if (callBackProcedure != null)
                            {
                                localStep++;
                                localPct = (UInt32)(localStep * 100 / (UInt32)result.Items.Count);
                                localPct = (UInt32)(localPct / (UInt32)totalNbOfSteps);
                                if (localPct > localLastPct)
                                    callBackProcedure(currentPct + localPct, "Restoring device data");
                                localLastPct = localPct;
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                // The exception mapping is the same as in the plain overload.
                if (ex.ParamName == "dev")
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat(" The device type and dababase parameters stored don't match.{0}", ex.Message);
                    throw new RestoreDataException(RestoreDataException.Failure.DataTypeMismatch, errorMsg.ToString());
                }
                else
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat(" The memory stream used for device configuration layout reference couldn't be created.{0}", ex.Message);
                    throw new RestoreDataException(RestoreDataException.Failure.IntegrityError, errorMsg.ToString());
                }

            }
            catch (ConfigException ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat(" The device type and dababase parameters layout don't match.{0}", ex.Message);
                throw new RestoreDataException(RestoreDataException.Failure.DataInvalid, errorMsg.ToString());
            }
            catch (Exception ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat(" {0}", ex.Message);
                throw new RestoreDataException(RestoreDataException.Failure.WriteFailed, errorMsg.ToString());
            }

            // The final reboot uses the overload without progress, so nothing is reported while
            // the device restarts.
            try
            {
                //Datatbase has been restore.
                //Issue a command to restart device to ensure
                //the changes are live.
                RebootDevice(RebootType.ClickDecoderAndLoader);
            }
            catch (RebootDeviceException ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Data has been restored, but final device reboot failed.{0}", ex.Details);
                throw new RestoreDataException(RestoreDataException.Failure.RebootFailed, errorMsg.ToString());
            }
        }

        /***************************************************************
        * 
        * Compare Version of the fw with the passed one,
        * by checking also the patch level
        * 
        * 
        ***************************************************************/
        public int CompareVersionWith(string version)
        {
            // Returns 1 without parsing when the device is not WAPlink capable. Otherwise the
            // result comes from AccessoryInfo.CompareVersionWith. The version must have at least
            // three dot-separated parts, or numbers[2] throws IndexOutOfRangeException. Parse and
            // overflow errors from Convert propagate to the caller.
            IWAPlinkBaseClass wapDevice = this.CurrentDevice as IWAPlinkBaseClass;
            if (wapDevice != null)
            {
                char[] separators = { '.' };
                string[] numbers = version.Split(separators);

                // A patch of up to two characters is passed as one byte, so "2.4.7" gives (2, 4,
                // 7). A longer patch is parsed as UInt16 and split into high and low bytes, so
                // "2.4.513" gives 513 = 0x0201, patchHigh 2 and patchLow 1, and the four-argument
                // overload is used.
                if (numbers[2].Length <= 2)
                {
                    return wapDevice.AccessoryInfo.CompareVersionWith(Convert.ToByte(numbers[0]), Convert.ToByte(numbers[1]), Convert.ToByte(numbers[2]));
                }
                else
                {
                    // Shifting right by 8 keeps the high byte, and the cast on the next line keeps
                    // only the low 8 bits. A patch above 65535 throws OverflowException in
                    // Convert.ToUInt16.
                    byte patchHigh = (byte)(Convert.ToUInt16(numbers[2]) >> 8);
                    byte patchLow = (byte)(Convert.ToUInt16(numbers[2]));
                    return wapDevice.AccessoryInfo.CompareVersionWith(Convert.ToByte(numbers[0]), Convert.ToByte(numbers[1]), patchHigh, patchLow);
                }

            }

            return 1;
        }


        public string CompareTwoFWVersions(string strA, string strB)
        {
            
            // Returns whichever of the two strings is the higher version, not a sign. An empty
            // string loses to any non-empty one, and two empty strings give an empty string.
            if (strA == string.Empty && strB != string.Empty)
            {
                return strB;
            }

            if (strA != string.Empty && strB == string.Empty)
            {
                return strA;
            }

            if (strA == string.Empty && strB == string.Empty)
            {
                return string.Empty;
            }
            // Each string needs at least three dot-separated parts, each parseable as UInt16.
            // Parts beyond the third are ignored. Malformed input throws from Convert or from the
            // array indexing.
            string[] strFwA = strA.Split(new char[] { '.' });
            string[] strFwB = strB.Split(new char[] { '.' });
            UInt16 MajorA, MinorA, PatchA, MajorB, MinorB, PatchB;
            MajorA = Convert.ToUInt16(strFwA[0]);
            MinorA = Convert.ToUInt16(strFwA[1]);
            PatchA = Convert.ToUInt16(strFwA[2]);
            MajorB = Convert.ToUInt16(strFwB[0]);
            MinorB = Convert.ToUInt16(strFwB[1]);
            PatchB = Convert.ToUInt16(strFwB[2]);
            // The fields are compared as numbers in major, minor, patch order. "1.10.0" against
            // "1.9.5" returns strA because 10 > 9, although an ordinal string comparison would
            // rank "1.9.5" higher.
            if (MajorA > MajorB)
            {
                return strA;
            }
            else if (MajorB > MajorA)
            {
                return strB;
            }


            if (MinorA > MinorB)
            {
                return strA;
            }
            else if (MinorB > MinorA)
            {
                return strB;
            }

            // When all three fields are equal, strB is returned. For example, "2.4.1" against
            // "2.4.01" returns "2.4.01".
            if (PatchA > PatchB)
            {
                return strA;
            }

            return strB;
        }

        /***************************************************************
         * 
         * Check the availability to remove Roger license onto target device
         * 
         * 
         ***************************************************************/
        public void RemoveRogerLicense(byte nbOfLicenses)
        {

            // The device must be a WAPlinkBaseDevice and also implement IRogerLicenseMngClass. The
            // two checks give different DeviceIncompatible messages. After a successful removal
            // the device is rebooted.
            byte internalError = 0;

            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                IRogerLicenseMngClass RogerLicense = this.CurrentDevice as IRogerLicenseMngClass;
                if (RogerLicense == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Roger License couldn't be removed, as device is not of a Wimbledon type (no Roger Installation features).Device details={0}", this.CurrentDevice.ToString());
                    throw new RemoveLicenseException(RemoveLicenseException.Failure.DeviceIncompatible, errorMsg.ToString());
                }

                // The failure code is preset to LicenseCommunicationFailure, which none of the
                // switch cases match. A false return that leaves the code unchanged therefore ends
                // in the default OperationFailed.
                LicenseRemovalFailure failureCode = LicenseRemovalFailure.LicenseCommunicationFailure;
                if (!RogerLicense.RemoveRogerLicense(nbOfLicenses, ref internalError, ref failureCode))
                {
                    StringBuilder errorMsg = new StringBuilder();

                    // The device's failure reason is mapped to the exception's failure code:
                    // LicensesInconsistency, CommandNotAllowed and NoResponse each have their own,
                    // and anything else becomes OperationFailed.
                    switch (failureCode)
                    {
                        case LicenseRemovalFailure.LicensesInconsistency:
                            errorMsg.AppendFormat("Roger License couldn't be removed. Nb of licenses to remove={0}. There's a mismatch between the number of licences to remove and those available.", nbOfLicenses);
                            throw new RemoveLicenseException(RemoveLicenseException.Failure.DeviceLicensesInconsistency, errorMsg.ToString());
                        case LicenseRemovalFailure.CommandNotAllowed:
                            errorMsg.AppendFormat("Roger License couldn't be removed. Nb of licenses to remove={0}. This operation is not possible at that moment.", nbOfLicenses);
                            throw new RemoveLicenseException(RemoveLicenseException.Failure.CommandNotAllowed, errorMsg.ToString());
                        case LicenseRemovalFailure.NoResponse:
                            errorMsg.AppendFormat("Roger License couldn't be removed. Nb of licenses to remove={0}. The TX device didn't answer back.", nbOfLicenses);
                            throw new RemoveLicenseException(RemoveLicenseException.Failure.NoResponse, errorMsg.ToString());
                        default:
                            errorMsg.AppendFormat("Roger License couldn't be removed. Nb of licenses to remove={0}. The device answered that the operation failed.", nbOfLicenses);
                            throw new RemoveLicenseException(RemoveLicenseException.Failure.OperationFailed, errorMsg.ToString());
                    }
                }
            }
            else
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Roger License couldn't be removed, as device is not WAPLINK capable.Device details={0}", this.CurrentDevice.ToString());
                throw new RemoveLicenseException(RemoveLicenseException.Failure.DeviceIncompatible, errorMsg.ToString());
            }

            // This is reached only when removal succeeded. A RebootDeviceException becomes
            // RebootFailed, with a message stating that the license was already removed.
            try
            {
                //Issue a command to restart device to ensure
                //the changes are live.
                RebootDevice(RebootType.ClickDecoderAndLoader);
            }
            catch (RebootDeviceException ex)
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Roger License has been removed, but final device reboot failed. Exception details={0}", ex.Details);
                throw new RemoveLicenseException(RemoveLicenseException.Failure.RebootFailed, errorMsg.ToString());
            }

        }


        /***************************************************************
         * 
         * Check the licences availability of the device as per targeted license type
         * 
         * 
         ***************************************************************/
        public void GetTransferrableRogerLicense(ref byte nbOfLicenses)
        {
            // The count comes back through the ref parameter. On failure a LicenseReadException is
            // thrown, and nbOfLicenses holds whatever the device call left in it.
            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                IRogerLicenseMngClass RogerLicense = this.CurrentDevice as IRogerLicenseMngClass;
                if (RogerLicense == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Number of Roger licenses couldn't be read, as device is not of a Wimbledon type (no Roger Installation features).Device details={0}", this.CurrentDevice.ToString());
                    throw new LicenseReadException(LicenseReadException.Failure.DeviceIncompatible, errorMsg.ToString());
                }

                // The failure code is preset before the call, so a false return that leaves it
                // unchanged still selects a branch of the switch.
                LicenseReadFailure failureCode = LicenseReadFailure.LicenseCommunicationFailure;
                if (!RogerLicense.GetTransferrableRogerLicense(ref nbOfLicenses, ref failureCode))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Number of Roger License couldn't be read. Device details={0}", this.CurrentDevice.ToString());
                    switch (failureCode)
                    {
                        case LicenseReadFailure.NoResponse:
                            throw new LicenseReadException(LicenseReadException.Failure.NoResponse, errorMsg.ToString());
                        default:
                            throw new LicenseReadException(LicenseReadException.Failure.NoResponse, errorMsg.ToString());
                    }
                }
            }
            else
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Number of Roger License couldn't be read, as device is not WAPLINK capable.Device details={0}", this.CurrentDevice.ToString());
                throw new LicenseReadException(LicenseReadException.Failure.DeviceIncompatible, errorMsg.ToString());
            }
        }

        //Launches the transfer of a Roger license to a receiver device
        public void LaunchRogerLicenseTransfer()
        {

            // Requires the same WAPlinkBaseDevice and IRogerLicenseMngClass checks as
            // RemoveRogerLicense. Success is signalled only by returning without an exception.
            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                IRogerLicenseMngClass RogerLicense = this.CurrentDevice as IRogerLicenseMngClass;
                if (RogerLicense == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Roger License transfer operations failed, as device is not of a Wimbledon type (no Roger Installation features).Device details={0}", this.CurrentDevice.ToString());
                    throw new LicenseTransferException(LicenseTransferException.Failure.DeviceIncompatible, errorMsg.ToString());
                }

                LicenseTransferFailure failureCode = LicenseTransferFailure.Unknown;
                // The target position is a local. The position the device writes back is not
                // returned to the caller.
                byte targetDevicePosition = 0;
                if (!RogerLicense.TransferRogerLicense(ref targetDevicePosition, ref failureCode))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Roger License transfer operations failed. Device details={0}", this.CurrentDevice.ToString());

                    // Each device failure reason maps to the matching exception code. The preset
                    // Unknown, or any unlisted value, becomes LicenseTransferOperationFailed.
                    switch (failureCode)
                    {
                        case LicenseTransferFailure.NoReceiverDeviceFound:
                            throw new LicenseTransferException(LicenseTransferException.Failure.NoReceiverDeviceFound, errorMsg.ToString());
                        case LicenseTransferFailure.TooManyDevicesFound:
                            throw new LicenseTransferException(LicenseTransferException.Failure.TooManyDevicesFound, errorMsg.ToString());
                        case LicenseTransferFailure.PressButtonNotCompleted:
                            throw new LicenseTransferException(LicenseTransferException.Failure.PressButtonNotCompleted, errorMsg.ToString());
                        case LicenseTransferFailure.NotEnoughRogerBandwidth:
                            throw new LicenseTransferException(LicenseTransferException.Failure.NotEnoughRogerBandwidth, errorMsg.ToString());
                        case LicenseTransferFailure.TooManyRogerBandwidth:
                            throw new LicenseTransferException(LicenseTransferException.Failure.TooManyRogerBandwidth, errorMsg.ToString());
                        default:
                            throw new LicenseTransferException(LicenseTransferException.Failure.LicenseTransferOperationFailed, errorMsg.ToString());
                    }
                }
            }
            else
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Roger License transfer operations failed, as device is not WAPLINK capable.Device details={0}", this.CurrentDevice.ToString());
                throw new LicenseTransferException(LicenseTransferException.Failure.DeviceIncompatible, errorMsg.ToString());
            }
        }

        //Start a Sync operation on the targeted device (can be a TV accessory to sync with a TX)
        //all fileds must be filled in the job
        public void SynchronizeAProduct(ref string productName, uint networkId)
        {

            // Runs in order: the capability checks, then a network-ID update followed by a reboot
            // when the current id differs, then LaunchASync. productName is passed by reference
            // straight through to LaunchASync.
            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                IRogerLicenseMngClass RogerLicense = this.CurrentDevice as IRogerLicenseMngClass;
                if (RogerLicense == null)
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Targeted device couldn't be synchronized, as device is not of a Wimbledon type (no Roger Installation features).Device details={0}", this.CurrentDevice.ToString());
                    throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.DeviceIncompatible, errorMsg.ToString());
                }

                // GetNetworkID returns 0 on any read failure, so an unreadable id counts as
                // different from any non-zero networkId and leads to a write.
                if (GetNetworkID() != networkId)
                {
                    // The write goes through SetNetworkID, which returns false instead of
                    // throwing. That false becomes NewNetworkIdRefused, and the sync is not
                    // attempted.
                    if (!SetNetworkID(networkId))
                    {
                        StringBuilder errorMsg = new StringBuilder();
                        errorMsg.AppendFormat("Targeted device couldn't be synchronized, as device didn't accept new network ID.Device details={0}", this.CurrentDevice.ToString());
                        throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.NewNetworkIdRefused, errorMsg.ToString());
                    }
                    else
                    {
                        //Reboot needed, even it already done in the last step
                        try
                        {
                            // A RebootDeviceException here becomes NewNetworkIdIgnored and the
                            // sync is skipped. The original exception is not included in the
                            // message.
                            RebootDevice(RebootType.ClickDecoderAndLoader);
                        }
                        catch (RebootDeviceException exReboot)
                        {
                            StringBuilder errorMsg = new StringBuilder();
                            errorMsg.AppendFormat("Targeted device couldn't be synchronized, as device didn't accept the reboot order after the writing of new network ID.Device details={0}", this.CurrentDevice.ToString());
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.NewNetworkIdIgnored, errorMsg.ToString());
                        }


                    }
                }

                //______________Launch the loop for synchronization______________
                LicenseSyncFailure failureCode = LicenseSyncFailure.Unknown;
                // The failure code is preset to Unknown, which ends in the default OperationFailed
                // if the call leaves it unchanged. PressButtonNotCompleted maps to
                // CommandExcecutionFailed.
                byte internalError = 0;
                if (!RogerLicense.LaunchASync(ref internalError, ref failureCode, ref productName, networkId))
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Targeted device couldn't be synchronized. Device details={0}", this.CurrentDevice.ToString());

                    switch (failureCode)
                    {
                        case LicenseSyncFailure.NoDeviceFound:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.NoDeviceFound, errorMsg.ToString());
                        case LicenseSyncFailure.NoResponse:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.NoResponse, errorMsg.ToString());
                        case LicenseSyncFailure.PressButtonNotCompleted:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.CommandExcecutionFailed, errorMsg.ToString());
                        case LicenseSyncFailure.TooManyDeviceFound:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.TooManyDevices, errorMsg.ToString());
                        case LicenseSyncFailure.OtherError:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.OperationFailed, errorMsg.ToString());
                        case LicenseSyncFailure.TimeoutOccured:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.SyncTimeoutExpired, errorMsg.ToString());
                        default:
                            throw new DeviceSynchronizationException(DeviceSynchronizationException.Failure.OperationFailed, errorMsg.ToString());
                    }
                }
            }
            else
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("Targeted device couldn't be synchronized, as relay device is not WAPLINK capable.Device details={0}", this.CurrentDevice.ToString());
                throw new LicenseTransferException(LicenseTransferException.Failure.DeviceIncompatible, errorMsg.ToString());
            }
        }

        //Gets the product name of the device 
        public void GetProductName(ref string productName)
        {
            // The name comes back through the ref parameter. It is empty for a non-WAPlink device,
            // an unreadable item, a null value, or an item not typed String.
            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                ConfigItem configItem = GetItem(ProductNameItemName);
                if (configItem == null || configItem.Value == null || configItem.ItemType != ConfigItemType.String)
                    productName = string.Empty;
                else
                    productName = (Convert.ToString(configItem.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else
                productName = string.Empty;
        }

        //Puts the connected device into Ship mode (stock preparation condition)
        public bool SetDeviceInShipMode()
        {
            // Returns true on success. Every failure path throws, so false is never returned. A
            // WAPlink device without ISetShipModeClass gets DeviceIncompatible, and device
            // failures are mapped through the switch below.
            bool result = false;
            if (this.CurrentDevice is WAPlinkBaseDevice)
            {
                ISetShipModeClass deviceInterface = this.CurrentDevice as ISetShipModeClass;
                if (deviceInterface != null)
                {
                    SetShipModedFailure failureCode = SetShipModedFailure.Unknown;
                    byte internalErrorCode = 0;
                    if (!deviceInterface.SetDeviceInShipMode(ref internalErrorCode, ref failureCode))
                    {
                        StringBuilder errorMsg = new StringBuilder();
                        errorMsg.AppendFormat("Failed to set the connected device in Stock Condition mode. Device details = {0}", this.CurrentDevice.ToString());
                        // NotAllowed and ShipModeFailed have their own codes. The preset Unknown,
                        // or any other value, becomes CommandExcecutionFailed.
                        switch (failureCode)
                        {
                            case SetShipModedFailure.NotAllowed:
                                throw new SetShipModeException(SetShipModeException.Failure.ShipModeNotAllowed, errorMsg.ToString());
                            case SetShipModedFailure.ShipModeFailed:
                                throw new SetShipModeException(SetShipModeException.Failure.ShipModeFailed, errorMsg.ToString());
                            default:
                                throw new SetShipModeException(SetShipModeException.Failure.CommandExcecutionFailed, errorMsg.ToString());
                        }
                    }
                    else
                        result = true;
                }
                else
                {
                    StringBuilder errorMsg = new StringBuilder();
                    errorMsg.AppendFormat("Set the device in Stock Condition mode failed. The attached device do not have this feature available. Device details = {0}", this.CurrentDevice.ToString());
                    throw new SetShipModeException(SetShipModeException.Failure.DeviceIncompatible, errorMsg.ToString());
                }

            }
            else
            {
                StringBuilder errorMsg = new StringBuilder();
                errorMsg.AppendFormat("The connected device {0} does not have waplink support !", this.CurrentDevice.ToString());
                throw new LicenseReadException(LicenseReadException.Failure.DeviceIncompatible, errorMsg.ToString());
            }

            return result;
        }

        #endregion

        #region Protected for package and sub classes
        //Protected methods...
        //Provides the matching configuration item 
        protected ConfigItem GetItem(string itemName)
        {

            // Works in two steps. The name is first resolved through the ConfigItems layout to a
            // descriptor carrying the item's index, and then the value is read from the device by
            // that index. Null means one of four things: no configuration interface, an unknown
            // name, 100 failed reads, or an exception.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return null;
                }

                int maxAttempts = 0;
                // Only the device read is retried, up to MaxAttempts = 100 times back to back with
                // no delay. An unknown name returns null on the first pass.
                while (maxAttempts < MaxAttempts)
                {
                    ConfigItem item = ConfigItems.GetItem(configDevice, itemName);
                    if (item == null)
                    { return null; }
                    // ReadData returns a fresh item holding the device's current value, which
                    // replaces the layout descriptor. A null result counts as a failed attempt.
                    item = configDevice.ReadData(item.Index);
                    if (item != null)
                        return item;
                    maxAttempts++;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //Provides the matching configuration item 
        protected ConfigItem GetItem(UInt16 itemIndex)
        {

            // Same as the by-name lookup, except that the layout descriptor is found by index. The
            // device read is again retried up to 100 times.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return null;
                }
                int maxAttempts = 0;
                while (maxAttempts < MaxAttempts)
                {
                    ConfigItem item = ConfigItems.GetItem(configDevice, itemIndex);
                    if (item == null)
                    {
                        return null;
                    }
                    item = configDevice.ReadData(item.Index);
                    if (item != null)
                        return item;
                    maxAttempts++;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        //Changes the matching configuration item 
        protected bool SetItem(UInt16 itemIndex, object itemValue)
        {

            // The item starts from the layout descriptor, not from a fresh device read. Only Value
            // is changed before the single write, and there is no retry, unlike GetItem. Any
            // exception, including a failed conversion, gives false.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return false;
                }

                ConfigItem item = ConfigItems.GetItem(configDevice, itemIndex);
                if (item == null)
                {
                    return false;
                }

                // Convert.ChangeType coerces the new value to the runtime type of the current
                // Value. Passing int 5 where Value holds a byte stores byte 5. Int 300 throws
                // OverflowException, and "abc" into a UInt32 throws FormatException, both ending
                // in false. A null current Value stores the object as given. A null itemValue
                // leaves Value unchanged but still writes.
                if (item.Value != null && itemValue != null)
                {
                    item.Value = Convert.ChangeType(itemValue, item.Value.GetType());
                }
                else if (itemValue != null)
                {
                    item.Value = itemValue;
                }

                return configDevice.WriteData(item);
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Changes the matching configuration item 
        protected bool SetItem(string itemName, object itemValue)
        {

            // The same conversion and write as SetItem by index, but the descriptor is found by
            // name.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return false;
                }

                ConfigItem item = ConfigItems.GetItem(configDevice, itemName);
                if (item == null)
                {
                    return false;
                }

                if (item.Value != null && itemValue != null)
                {
                    item.Value = Convert.ChangeType(itemValue, item.Value.GetType());
                }
                else if (itemValue != null)
                {
                    item.Value = itemValue;
                }

                return configDevice.WriteData(item);
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Changes the matching configuration item, and allows the previous name..
        protected bool SetItem(string itemName, string previousName, object itemValue)
        {

            // previousName is tried only when itemName is absent from the layout. If itemName is
            // found but the conversion or write fails, the method does not fall back.
            try
            {
                IConfigurationClass configDevice = this.CurrentDevice as IConfigurationClass;
                if (configDevice == null)
                {
                    return false;
                }

                //First of all, attempt to use the normal item name...
                ConfigItem item = ConfigItems.GetItem(configDevice, itemName);
                if (item == null)
                {

                    //If we didn't succeed, maybe 
                    //this is a firmware with previous name
                    item = ConfigItems.GetItem(configDevice, previousName);
                    if (item == null)
                    {
                        return false;
                    }
                }

                if (item.Value != null && itemValue != null)
                {
                    // The conversion rules are the same as in the other SetItem overloads. The
                    // target type comes from whichever item was found, under the current or the
                    // previous name.
                    item.Value = Convert.ChangeType(itemValue, item.Value.GetType());
                }
                else if (itemValue != null)
                {
                    item.Value = itemValue;
                }

                return configDevice.WriteData(item);
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Erases memory area. The behaviour depends on the device type...
        //If the memory is an EEPROM, the operation is instantaneous.
        //If the memory is FLASH, the erase operation requires some time (guarded time is above 4s)
        protected bool EraseMemoryArea(string areaDescription, MemoryAreaType type)
        {
            // Returns false when the device lacks IFlashEraserClass or when anything throws.
            // Otherwise it returns the device's own erase result.
            try
            {
                IFlashEraserClass device = this.CurrentDevice as IFlashEraserClass;
                if (device == null)
                {
                    return false;
                }

                //No stream allowed
                USBDeviceMonitor.GetInstance().SilentMode(true);
                bool result = device.EraseMemoryArea(type);
                USBDeviceMonitor.GetInstance().SilentMode(false);

                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
