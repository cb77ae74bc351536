/*
 * Finds devices attached over USB through the shared USBDeviceMonitor and USBMonitor, describes
 * them as Device objects, reads identity and version data from them and writes client names to
 * them. There are two kinds of target: devices read directly through configuration items, and
 * wireless DM receivers reached through a USB relay that speaks both WACP and WFU. Most public
 * methods start the monitor on demand and wait for registration before using it. DetectDmDevice
 * builds a receiver Device with a nested relay Device, and the DM read and write methods expect a
 * device whose RelayDM is set. Moving the relay between WACP and WFU uses bounded retry loops, and
 * WACP is started again afterwards.
 */
using Norlebex.TelviTro.Platform.Device.Devices;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Types;
using Norlebex.TelviTro.Platform.Tasks.Device.Managers.DMDevices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    /// <summary>
    /// Class DeviceAccessorService.
    /// Implements the <see cref="Norlebex.TelviTro.Platform.Tasks.Device.DeviceBaseServices" />
    /// Implements the <see cref="Norlebex.TelviTro.Platform.Tasks.Device.IDeviceAccessorService" />
    /// </summary>
    /// <seealso cref="Norlebex.TelviTro.Platform.Tasks.Device.DeviceBaseServices" />
    /// <seealso cref="Norlebex.TelviTro.Platform.Tasks.Device.IDeviceAccessorService" />
    public class DeviceAccessorService : DeviceBaseServices, IDeviceAccessorService
    {
        /// <summary>
        /// The elroto serial number item name
        /// </summary>
        private const string ElrotoSerialNumberItemName = "elrotoSerialNumber";
        /// <summary>
        /// The heli os displayed serial number item name
        /// </summary>
        private const string heliosDisplayedSerialNumberItemName = "DisplayedSerialNumber";
        /// <summary>
        /// The hardware version item name
        /// </summary>
        private const string HardwareVersionItemName = "hardwareVersion";
        /// <summary>
        /// The default battery status
        /// </summary>
        private const int DefaultBatteryStatus = 100;
        /// <summary>
        /// The default receiver serial number
        /// </summary>
        private const string DefaultReceiverSerialNumber = "          ";

        /// <summary>
        /// The name a relay is shown with. It is "Service inspiro" only when the relay's major
        /// version is 4 or more and IsISRU returns true; IsISRU is asked only for accessory type
        /// 0x45, and any exception from it means the relay is not a service unit. Otherwise it is
        /// the product name of the relay's accessory type.
        /// </summary>
        private static string GetRelayProductName(IWAPlinkBaseClass relay)
        {
            // Computed up front because both arms of the final conditional can fall back to it.
            var productName = GetProductName(relay.AccessoryInfo.DeviceType);

            bool isService;
            if (relay.AccessoryInfo.DeviceType == 0x45)
            {
                try
                {
                    isService = relay.IsISRU();
                }
                catch
                {
                    isService = false;
                }
            }
            else
            {
                isService = false;
            }

            // Worked cases: a 0x45 relay at major 5 where IsISRU returns true gives Service
            // inspiro. The same relay at major 3 gets productName, even though IsISRU was still
            // asked.
            return relay.AccessoryInfo.VersionMajor >= 4
                ? isService
                    ? "Service inspiro"
                    : productName
                : productName;
        }

        /// <summary>
        /// Gets the relay device.
        /// </summary>
        /// <returns>Device.</returns>
        public Device GetRelayDevice()
        {
            // Starts the shared monitor on first use. The empty while body spins without sleeping
            // until IsRegistered is true, so Devices is read only after registration.
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            // Returns the first entry that implements IWAPlinkBaseClass, in the monitor's
            // enumeration order. Bootloader-mode entries and other types are passed over.
            foreach (var elrotoDevice in USBDeviceMonitor.Devices)
            {

                var wapdevice = elrotoDevice as IWAPlinkBaseClass;
                if (wapdevice != null)
                {
                    var devicetype = wapdevice.AccessoryInfo.DeviceType;
                    // The relay is named through GetRelayProductName, so a 0x45 relay with major
                    // version 4 or more can appear as Service inspiro. DetectUsbDevice names the
                    // same device with GetProductNameFromElrotoType instead. The version is built
                    // from the three accessory parts: major 4, intermediate 2 and minor 7 give
                    // FirmwareVersion(4, 2, 7).
                    return new Device(devicetype, wapdevice.Id,
                        GetRelayProductName(wapdevice),
                        wapdevice.AccessoryInfo.DeviceSerialNumber,
                        new FirmwareVersion((uint)wapdevice.AccessoryInfo.VersionMajor,
                            (uint)wapdevice.AccessoryInfo.VersionIntermediate,
                            (uint)wapdevice.AccessoryInfo.VersionMinor), DefaultBatteryStatus, false, null, false, elrotoDevice, null);
                }

            }

            // Reached when no attached device is in application mode, including when the monitor
            // lists nothing.
            return null;


        }

        /// <summary>
        /// Detects the usb devices.
        /// </summary>
        /// <param name="updateFirmware">true to list the devices waiting in bootloader mode too, which only a firmware update brings back.</param>
        /// <returns>IList&lt;IDevice&gt;.</returns>
        public IList<IDevice> DetectUsbDevice(bool updateFirmware)
        {
            // Same on-demand start and spin as in GetRelayDevice.
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            // A new list is built on each call, so an empty result means nothing matched and is
            // not an error.
            IList<IDevice> devices = new List<IDevice>();
            foreach (var elrotoDevice in USBDeviceMonitor.Devices)
            {
                // Application mode: identity and firmware version come from the accessory info.
                var wapdevice = elrotoDevice as IWAPlinkBaseClass;
                if (wapdevice != null)
                {
                    var devicetype = wapdevice.AccessoryInfo.DeviceType;
                    // Each application-mode device is listed with the fixed battery value 100 and
                    // the monitor's device object. It is named by GetProductNameFromElrotoType,
                    // which receives both the accessory type and that object.
                    devices.Add(new Device(devicetype, wapdevice.Id,
                        GetProductNameFromElrotoType(devicetype, elrotoDevice),
                        wapdevice.AccessoryInfo.DeviceSerialNumber,
                        new FirmwareVersion((uint)wapdevice.AccessoryInfo.VersionMajor,
                            (uint)wapdevice.AccessoryInfo.VersionIntermediate,
                            (uint)wapdevice.AccessoryInfo.VersionMinor), DefaultBatteryStatus, false, null, false, elrotoDevice, null));
                    // continue keeps an object that implements both interfaces from being listed
                    // twice; the application-mode view is the one kept.
                    continue;
                }

                // Bootloader mode: only the bootloader version is known; the firmware service
                // reads the accessory type from the device itself.
                var bootloaderDevice = elrotoDevice as IBootloaderBaseClass;
                // With updateFirmware false, bootloader devices are skipped. Entries that are
                // neither kind are skipped in either case.
                if (updateFirmware && bootloaderDevice != null)
                {
                    // Device type 0 and an empty serial are passed, and the version comes from
                    // Version, Revision and MinorRevision. The ninth argument is true here, where
                    // every application-mode entry passes false.
                    devices.Add(new Device(0, bootloaderDevice.Id, bootloaderDevice.TypeDescription, string.Empty,
                        new FirmwareVersion(bootloaderDevice.Version, bootloaderDevice.Revision, bootloaderDevice.MinorRevision),
                        DefaultBatteryStatus, false, null, true, elrotoDevice, null));
                }
            }
            return devices;
        }

        /// <summary>
        /// Reads the data of the usb device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>DeviceData.</returns>
        public DeviceData ReadDataFromUsbDevice(IDevice device)
        {
            // Same on-demand monitor start as the other USB methods.
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            bool deviceInBootloaderMode = false;
            // The lookup reports bootloader mode through the ref flag. The checks run in order: a
            // missing device, then bootloader mode, then a device without configuration access
            // each raise their own failure code.
            IElrotoDevice elrotoDevice = USBMonitor.GetUSBDevice(device.Id, ref deviceInBootloaderMode);
            if (elrotoDevice == null)
                throw new ReadDataException(ReadDataException.Failure.DeviceCanNotBeRead_cant_retrieve_device_on_usb_with_matching_ID);
            if (deviceInBootloaderMode)
                throw new ReadDataException(ReadDataException.Failure.DeviceCanNotBeRead_cant_retrieve_device_on_usb_in_bootloadermode);
            // Only devices that implement IConfigurationClass can be read through configuration
            // items.
            IConfigurationClass configDevice = elrotoDevice as IConfigurationClass;
            if (configDevice == null)
                throw new ReadDataException(ReadDataException.Failure.DeviceCanNotBeRead_unsupportedProduct);

            // The displayed serial number replaced the elroto serial number in newer firmwares.
            string serialNumber = GetItemValue(configDevice, heliosDisplayedSerialNumberItemName).Trim();
            // A blank or whitespace-only displayed serial falls back to the elroto item, and both
            // blank raises missing_serial_number. For example, a displayed value of spaces and an
            // elroto value of AB12 followed by a space give AB12.
            if (serialNumber.Length == 0)
                serialNumber = GetItemValue(configDevice, ElrotoSerialNumberItemName).Trim();
            if (serialNumber.Length == 0)
                throw new ReadDataException(ReadDataException.Failure.DeviceCanNotBeRead_missing_serial_number);

            // Byte 1 is the major and byte 0 the minor part, as in the firmware service.
            ConfigItem hardwareVersionItem = ConfigItems.GetItem((IWAPlinkBaseClass)configDevice, HardwareVersionItemName);
            // GetItem only finds the item's definition for this device; ReadData with its Index
            // fetches the stored value. An unknown item leaves the reference null and leads to
            // missing_hardware_version below, as does data shorter than two bytes.
            if (hardwareVersionItem != null)
                hardwareVersionItem = configDevice.ReadData(hardwareVersionItem.Index);
            if ((hardwareVersionItem == null) || (hardwareVersionItem.Data == null) || (hardwareVersionItem.Data.Length < 2))
                throw new ReadDataException(ReadDataException.Failure.DeviceCanNotBeRead_missing_hardware_version);
            // Data = {7, 3} gives "3.7"; any bytes beyond the first two are ignored.
            string hardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", hardwareVersionItem.Data[1], hardwareVersionItem.Data[0]);

            // A device without the client name items shows no names and cannot take any.
            bool clientNameExists = ConfigItems.GetItem((IWAPlinkBaseClass)configDevice, "clientName") != null;
            // The names are read through GetItemValue and trimmed whether or not the items exist.
            // The last DeviceData argument repeats clientNameExists and does not use
            // clientFirstNameExists.
            bool clientFirstNameExists = ConfigItems.GetItem((IWAPlinkBaseClass)configDevice, "clientFirstName") != null;
            return new DeviceData(serialNumber, new HardwareVersion(hardwareVersion),
                GetItemValue(configDevice, "clientName").Trim(), GetItemValue(configDevice, "clientFirstName").Trim(),
                clientNameExists, clientFirstNameExists, clientNameExists);
        }

        /// <summary>
        /// Detects the dm device.
        /// </summary>
        /// <param name="callbackRelayDetected">The callback relay detected.</param>
        /// <returns>IDevice.</returns>
        /// <exception cref="Norlebex.TelviTro.Platform.Tasks.Device.DetectDeviceException">reason - DeviceNotDetected</exception>
        /// <exception cref="Norlebex.TelviTro.Platform.Tasks.Device.DetectDeviceException">Select WFU mode:reason - SwitchToWfuError</exception>
        public IDevice DetectDmDevice(Action callbackRelayDetected)
        {
            // A null relay ends in DeviceNotDetected at the outermost else.
            IWAPlinkBaseClass elrotoDevice = USBMonitor.GetDMRelay();

            if (elrotoDevice != null)
            {
                // Accepted relays are an Inspiro whose accessory type is not
                // DMRelay_Service_Inspiro, or any Sky, CROS5, CROS6 or RealityM. A service Inspiro
                // relay and every other type end in DeviceNotDetected. The
                // Sky/CROS5/CROS6/RealityM group is tested again at several points below, and its
                // handling differs from Inspiro's throughout.
                if ((elrotoDevice.Type == ElrotoDeviceType.Inspiro && elrotoDevice.AccessoryInfo.DeviceType != (ushort)DeviceProductType.DMRelay_Service_Inspiro) ||
                    elrotoDevice.Type == ElrotoDeviceType.Sky ||
                    elrotoDevice.Type == ElrotoDeviceType.CROS5 ||
                    elrotoDevice.Type == ElrotoDeviceType.CROS6 ||
                    elrotoDevice.Type == ElrotoDeviceType.RealityM)
                {
                    // The monitor is started only here, after the relay has passed the type check,
                    // and not at method entry.
                    if (!USBDeviceMonitor.IsStarted)
                    {
                        USBDeviceMonitor.Start();
                        while (!USBDeviceMonitor.IsRegistered) ;
                    }

                    // elrotoDevice was already checked for null above, so this branch is not
                    // reached by the shown paths.
                    if (elrotoDevice == null)
                    {
                        throw new DetectDeviceException(DetectDeviceException.Failure.DeviceNotDetected);
                    }

                    // Starts null and is passed to the manager constructor as null. Only the
                    // GetStatusInfo polling loops fill it, and their condition stops at the first
                    // non-null reply.
                    StatusInfo statusInfo = null;

                    // At most 30 status polls. For the four-type group each empty reply is
                    // followed by a 100 ms sleep, so up to about 3 s of waiting, while Inspiro
                    // polls back to back. Every start, stop and switch command is tried at most 5
                    // times.
                    int iNbInterrogateBeforeError = 30;
                    int iNbResendCmdBeforeError = 5;
                    bool bSwitchToWaCP = false;
                    bool bSwitchToWFU = false;

                    // The callback runs before the manager is created and before any relay command
                    // is sent.
                    if (callbackRelayDetected != null) callbackRelayDetected();

                    // The using block disposes the manager on every return and throw below. Both
                    // protocol objects come from casting the same relay object, so it must
                    // implement IWACPBaseClass and IWFUBaseClass, or the cast throws
                    // InvalidCastException.
                    using (var manager = new DMDeviceBaseManager(((IWACPBaseClass)elrotoDevice).RelayWACP, 0u, statusInfo))
                    {
                        var relayWACP = ((IWACPBaseClass)elrotoDevice).RelayWACP;
                        var relayWFU = ((IWFUBaseClass)elrotoDevice).RelayWFU;

                        // For the four-type group, WACP is started when it is not running. A
                        // successful start is followed by a 2 s pause before DMReceiverInfos is
                        // read, and a failed start just goes on.
                        if ((elrotoDevice.Type == ElrotoDeviceType.Sky || elrotoDevice.Type == ElrotoDeviceType.CROS5 || elrotoDevice.Type == ElrotoDeviceType.CROS6 || elrotoDevice.Type == ElrotoDeviceType.RealityM) && (!relayWACP.IsRelayStarted()))
                        {
                            bool bStarted = relayWACP.Start();
                            if (bStarted)
                                System.Threading.Thread.Sleep(2000);
                        }
                      
                        // With no receiver info, the code tries to reach the receiver over WFU and
                        // read a StatusInfo instead; the else at the end returns the WACP data
                        // directly.
                        if (manager.DMReceiverInfos == null)
                        {
                            bool bisConnectedIn = false;
                            // Every retry loop in this method has this shape. The flag is tested
                            // before each attempt, so the loop stops after the first true result,
                            // and an exception counts as a failed attempt and is swallowed. Here
                            // up to 5 RebootAndSwitch calls are made.
                            for (int i = 0; i < iNbResendCmdBeforeError; i++)
                            {
                                if (bisConnectedIn) break;
                                try
                                {
                                    bisConnectedIn = relayWACP.RebootAndSwitch();
                                }
                                catch
                                {
                                }
                            }


                            // A true reboot-and-switch takes this branch. If all 5 attempts fail,
                            // the else branch tries other ways to reach WFU.
                            if (bisConnectedIn)
                            {
                                bool bSwitched = false;

                                // Inspiro has to start WFU with explicit commands. The four-type
                                // group only marks WFU as running through ForcesRelayStatus(true)
                                // and counts as switched.
                                if (elrotoDevice.Type != ElrotoDeviceType.Sky && elrotoDevice.Type != ElrotoDeviceType.CROS5 && elrotoDevice.Type != ElrotoDeviceType.CROS6 && elrotoDevice.Type != ElrotoDeviceType.RealityM)
                                {
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitched) break;
                                        try
                                        {
                                            bSwitched = relayWFU.Start();
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                else
                                {
                                    bSwitched = true;
                                    relayWFU.ForcesRelayStatus(true);
                                }

                                // With no successful WFU start in 5 tries, detection ends here;
                                // the using block still disposes the manager.
                                if (!bSwitched)
                                {
                                    throw new DetectDeviceException(DetectDeviceException.Failure.SwitchToWfuError);
                                }

                                // Interrogate the physical DM to get its type
                                for (int counterStatus = 0; counterStatus < iNbInterrogateBeforeError && statusInfo == null; counterStatus++)
                                {
                                    // The loop condition ends polling at the first non-null reply,
                                    // and after 30 empty ones.
                                    statusInfo = relayWFU.GetStatusInfo();
                                    if (statusInfo == null)
                                    {
                                        if (elrotoDevice.Type == ElrotoDeviceType.Sky || elrotoDevice.Type == ElrotoDeviceType.CROS5 || elrotoDevice.Type == ElrotoDeviceType.CROS6 || elrotoDevice.Type == ElrotoDeviceType.RealityM)
                                        {
                                            Thread.Sleep(100);

                                        }
                                    }
                                }

                                // Both outcomes stop WFU and then start WACP, ignoring whether
                                // those commands succeed. The relay is thus sent back to WACP
                                // before the method returns or throws.
                                if (statusInfo != null)
                                {
                                    // Stop Relay WFU
                                    bSwitched = false;
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitched) break;

                                        try
                                        {
                                            bSwitched = relayWFU.Stop();
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The stop result is discarded; the flag is reset so it can
                                    // track the WACP start.
                                    bSwitched = false;
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitched) break;
                                        try
                                        {
                                            bSwitched = relayWACP.Start();
                                        }
                                        catch
                                        {
                                        }

                                    }

                                    // The receiver identity comes from the WFU status. Serial and
                                    // firmware are placeholders (blank serial, 0.0.0) because only
                                    // the status was read. The nested Device describes the relay
                                    // itself, named by GetRelayProductName.
                                    return new Device(statusInfo.DeviceType,
                                        statusInfo.DeviceUniqueID,
                                        GetProductName(statusInfo.DeviceType),
                                        DefaultReceiverSerialNumber,
                                        new FirmwareVersion(0u, 0u, 0u),
                                        DefaultBatteryStatus,
                                        true,
                                        new Device(elrotoDevice.AccessoryInfo.DeviceType, elrotoDevice.Id,
                        GetRelayProductName(elrotoDevice),
                        elrotoDevice.AccessoryInfo.DeviceSerialNumber,
                        new FirmwareVersion((uint)elrotoDevice.AccessoryInfo.VersionMajor,
                            (uint)elrotoDevice.AccessoryInfo.VersionIntermediate,
                            (uint)elrotoDevice.AccessoryInfo.VersionMinor), DefaultBatteryStatus, false, null, false, null, null),
                                        true, null, statusInfo);
                                }
                                else
                                {
                                    // Stop Relay WFU
                                    bSwitched = false;
                                    // Failure path: the same stop-then-restart as on success,
                                    // after which SwitchToWfuError is raised.
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitched) break;

                                        try
                                        {
                                            bSwitched = relayWFU.Stop();
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    bSwitched = false;
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitched) break;
                                        try
                                        {
                                            bSwitched = relayWACP.Start();
                                        }
                                        catch
                                        {
                                        }

                                    }
                                    throw new DetectDeviceException(DetectDeviceException.Failure.SwitchToWfuError);
                                }
                            }
                            else
                            {
                                // RebootAndSwitch never returned true. The four-type group tries
                                // StartWFURemote unless WFU already runs, while Inspiro stops WACP
                                // and then starts WFU.
                                if (elrotoDevice.Type == ElrotoDeviceType.Sky || elrotoDevice.Type == ElrotoDeviceType.CROS5 || elrotoDevice.Type == ElrotoDeviceType.CROS6 || elrotoDevice.Type == ElrotoDeviceType.RealityM)
                                {
                                    // If WFU already runs, no command is sent. WACP is marked
                                    // stopped through ForcesRelayStatus(false), and the switch
                                    // counts as done.
                                    if (!relayWFU.IsRelayStarted())
                                    {
                                        bSwitchToWFU = false;
                                        for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                        {
                                            if (bSwitchToWFU)
                                                break;

                                            try
                                            {
                                                bSwitchToWFU = relayWFU.StartWFURemote();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // When all 5 StartWFURemote attempts fail, detection ends
                                        // here, without the stop and restart steps used on the
                                        // other failure paths.
                                        if (!bSwitchToWFU)
                                        {
                                            throw new DetectDeviceException(DetectDeviceException.Failure.SwitchToWfuError);
                                        }
                                        else
                                        {
                                            // After a remote WFU start, WACP is only marked as not
                                            // running; no stop command is sent to it.
                                            relayWACP.ForcesRelayStatus(false);
                                        }
                                    }
                                    else
                                    {
                                        relayWACP.ForcesRelayStatus(false);
                                        bSwitchToWFU = true;
                                    }
                                }
                                else
                                {
                                    // Stop Relay Software
                                    bSwitchToWaCP = false;
                                    // The result of stopping WACP is not checked; the WFU start
                                    // below is attempted whatever it returned.
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitchToWaCP) break;
                                        try
                                        {
                                            bSwitchToWaCP = relayWACP.Stop();
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // Start Relay WFU
                                    bSwitchToWFU = false;
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitchToWFU) break;
                                        try
                                        {
                                            bSwitchToWFU = relayWFU.Start();
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                                // For the four-type group this flag is always true here, since a
                                // failed remote start has already thrown. The final else below is
                                // therefore reached only by Inspiro.
                                if (bSwitchToWFU)
                                {
                                    // Interrogate the physical DM to get its type
                                    for (int counterStatus = 0; counterStatus < iNbInterrogateBeforeError && statusInfo == null; counterStatus++)
                                    {
                                        // Same polling as on the reboot-and-switch path, with the
                                        // same 30-poll limit and 100 ms sleeps for the four-type
                                        // group.
                                        statusInfo = relayWFU.GetStatusInfo();
                                        if (statusInfo == null)
                                        {
                                            if (elrotoDevice.Type == ElrotoDeviceType.Sky || elrotoDevice.Type == ElrotoDeviceType.CROS5 || elrotoDevice.Type == ElrotoDeviceType.CROS6 || elrotoDevice.Type == ElrotoDeviceType.RealityM)
                                            {
                                                Thread.Sleep(100);

                                            }

                                        }
                                    }

                                    if (statusInfo != null)
                                    {
                                        // Only this path stores the status in the static
                                        // DMDeviceBaseManager._recvStatusInfoInWFU, which is
                                        // shared across all manager instances. The
                                        // reboot-and-switch path above returns without setting it.
                                        DMDeviceBaseManager._recvStatusInfoInWFU = statusInfo;
                                        // Stop Relay WFU
                                        bSwitchToWFU = false;
                                        for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                        {
                                            if (bSwitchToWFU) break;
                                            try
                                            {
                                                bSwitchToWFU = relayWFU.Stop();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        bSwitchToWaCP = false;
                                        for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                        {
                                            if (bSwitchToWaCP) break;

                                            try
                                            {
                                                bSwitchToWaCP = relayWACP.Start();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Same receiver and nested relay shape as the
                                        // reboot-and-switch return. The serial placeholder is a
                                        // run of question marks instead of
                                        // DefaultReceiverSerialNumber.
                                        return new Device(statusInfo.DeviceType,
                                            statusInfo.DeviceUniqueID,
                                            GetProductName(statusInfo.DeviceType),
                                            "?????????",
                                            new FirmwareVersion(0u, 0u, 0u),
                                            DefaultBatteryStatus,
                                            true,
                                            new Device(elrotoDevice.AccessoryInfo.DeviceType, elrotoDevice.Id,
                        GetRelayProductName(elrotoDevice),
                        elrotoDevice.AccessoryInfo.DeviceSerialNumber,
                        new FirmwareVersion((uint)elrotoDevice.AccessoryInfo.VersionMajor,
                            (uint)elrotoDevice.AccessoryInfo.VersionIntermediate,
                            (uint)elrotoDevice.AccessoryInfo.VersionMinor), DefaultBatteryStatus, false, null, false, null, null),
                                            true, null, statusInfo);
                                    }
                                    else
                                    {
                                        // Stop Relay WFU
                                        bSwitchToWFU = false;
                                        // No status after 30 polls: WFU is stopped and WACP
                                        // restarted before SwitchToWfuError.
                                        for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                        {
                                            if (bSwitchToWFU) break;

                                            try
                                            {
                                                bSwitchToWFU = relayWFU.Stop();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Start Relay Software
                                        bSwitchToWaCP = false;
                                        for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                        {
                                            if (bSwitchToWaCP) break;
                                            try
                                            {
                                                bSwitchToWaCP = relayWACP.Start();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        throw new DetectDeviceException(DetectDeviceException.Failure.SwitchToWfuError);
                                    }
                                }
                                else
                                {
                                    // Stop Relay WFU
                                    bSwitchToWFU = false;
                                    // WFU never came up: the stop and the WACP restart still run
                                    // before the error.
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitchToWFU) break;

                                        try
                                        {
                                            bSwitchToWFU = relayWFU.Stop();
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // Start Relay Software
                                    bSwitchToWaCP = false;
                                    for (int i = 0; i < iNbResendCmdBeforeError; i++)
                                    {
                                        if (bSwitchToWaCP) break;
                                        try
                                        {
                                            bSwitchToWaCP = relayWACP.Start();
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    throw new DetectDeviceException(DetectDeviceException.Failure.SwitchToWfuError);
                                }
                            }

                        }
                        else
                        {
                            // The receiver answered over WACP, so real serial and firmware data
                            // are available. The relay is named as on the other paths, and the
                            // receiver is flagged as not needing WFU status (false, null statusInfo).
                            MonitoringInfos infos = manager.DMReceiverInfos;
                            // infos.FirmwareVersion is passed as a string to the FirmwareVersion
                            // constructor. The relay's version is built from its three accessory
                            // parts, as on the WFU paths.
                            return new Device(infos.DeviceType, infos.InternalID,
                                GetProductName(infos.DeviceType), infos.DisplaySerialNumber,
                                new FirmwareVersion(infos.FirmwareVersion), DefaultBatteryStatus, true,
                                new Device(elrotoDevice.AccessoryInfo.DeviceType, elrotoDevice.Id,
                                    GetRelayProductName(elrotoDevice),
                                    elrotoDevice.AccessoryInfo.DeviceSerialNumber,
                                    new FirmwareVersion(
                                        (uint)elrotoDevice.AccessoryInfo.VersionMajor,
                                        (uint)elrotoDevice.AccessoryInfo.VersionIntermediate,
                                        (uint)elrotoDevice.AccessoryInfo.VersionMinor),
                                    DefaultBatteryStatus, false, null, false, null, null), false, null, null);
                        }

                    }


                }
                else
                {
                    // A relay was found, but it is not one of the accepted types.
                    throw new DetectDeviceException(DetectDeviceException.Failure.DeviceNotDetected);
                }
            }
            else
            {
                // No DM relay was returned by USBMonitor.GetDMRelay.
                throw new DetectDeviceException(DetectDeviceException.Failure.DeviceNotDetected);
            }
        }
        /// <summary>
        /// Closes the link with all detected usb devices.
        /// </summary>
        /// <returns>True, if successful, False otherwise</returns>
        public bool CloseLinkWithAllDetectedUSBDevices()
        {
            // Returns true only when the monitor is started and registered and an instance exists.
            // In that case the tracked devices are dropped from its internal list before
            // notifications are unregistered; otherwise nothing is done.
            if (USBDeviceMonitor.IsStarted)
            {
                if (USBDeviceMonitor.IsRegistered)
                {
                    USBDeviceMonitor usbDeviceMonitor = USBDeviceMonitor.GetInstance();
                    if (usbDeviceMonitor != null)
                    {
                        usbDeviceMonitor.ForceRemovalOfAllDevicesInInternalList();
                        usbDeviceMonitor.UnregisterNotification();
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Reads the data of the DM.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>DeviceData.</returns>

        public DeviceData ReadDataFromDmDevice(IDevice device)
        {
            // Same on-demand monitor start as the USB methods.
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            // A device flagged as in bootloader mode is not contacted; its data comes from the
            // recvInfo stored on the IDevice.
            if (!device.isDeviceInBootloaderMode)
            {
                // Outside bootloader mode the device must be wireless and have a RelayDM; any
                // other case raises ReadDMReceiverData.
                if (!device.isWireless || (device.isWireless && device.RelayDM == null))
                {
                    throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);
                }
                else
                {
                    bool deviceAlreadyRead = false;
                    // The relay, not the receiver, is looked up on USB by RelayDM.Id, and the ref
                    // flag filled by the lookup is not checked. A relay that is not an
                    // IWACPBaseClass is handled like a missing one.
                    IWACPBaseClass wapDev = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref deviceAlreadyRead) as IWACPBaseClass;
                    if (wapDev == null) throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);

                    try
                    {
                        // The manager runs on the relay's WACP channel with the receiver's Id, so
                        // the infos below describe the receiver.
                        using (DMDeviceBaseManager manager = new DMDeviceBaseManager(wapDev.RelayWACP, device.Id, null))
                        {
                            MonitoringInfos infos = manager.DMReceiverInfos;
                            ExtMonitoringInfos exInfos = null;

                            // The catch below also receives the ReadDataExceptions thrown inside
                            // the try. A null infos or exInfos therefore reaches the caller as
                            // ReadDMDataProcessError, as does any other exception.
                            if (infos == null)
                                throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverExInfoData);

                            exInfos = manager.DMReceiverExtInfos;
                            if (exInfos == null)
                                throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverExInfoData);

                            // The high nibble is the major part and the low nibble the minor part:
                            // 0x23 gives "2.3", and 0x1A gives "1.10".
                            string hardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", (exInfos.HardwareVersion >> 4).ToString("G", CultureInfo.InvariantCulture), (exInfos.HardwareVersion & 0x0f).ToString("G", CultureInfo.InvariantCulture));
                            // The serial is the receiver's display serial and the name is the
                            // customer name. The first name is empty and the flags are fixed at
                            // true, false, true, while on the USB path they follow which
                            // configuration items exist.
                            return new DeviceData(infos.DisplaySerialNumber, new HardwareVersion(hardwareVersion), exInfos.CustomerName, "", true, false, true);
                        }
                    }
                    catch (Exception)
                    {
                        throw new ReadDataException(ReadDataException.Failure.ReadDMDataProcessError);
                    }

                }
            }
            else
            {
                // Only the hardware version can be given, from recvInfo.HWVersion cast to byte;
                // 0x31 gives "3.1". The serial is empty, the names are null and every flag is
                // false.
                if (device.recvInfo != null)
                {
                    string hardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", ((((byte)device.recvInfo.HWVersion) >> 4).ToString("G", CultureInfo.InvariantCulture)), ((((byte)device.recvInfo.HWVersion) & 0x0f)).ToString("G", CultureInfo.InvariantCulture));
                    return new DeviceData("", new HardwareVersion(hardwareVersion), null, null, false, false, false);
                }
                else
                {
                    // A bootloader-mode device without recvInfo raises DownloadModeError.
                    throw new ReadDataException(ReadDataException.Failure.DownloadModeError);
                }
            }
        }
        /// <summary>
        /// Reads the extra data of the DM.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>DeviceData.</returns>

        public DeviceExtraData ReadExtraDataFromDmDevice(IDevice device)
        {
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            // Same mode checks, relay lookup and manager use as ReadDataFromDmDevice; firmware
            // version and product name are added.
            if (!device.isDeviceInBootloaderMode)
            {
                if (!device.isWireless || (device.isWireless && device.RelayDM == null))
                {
                    throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);
                }
                else
                {
                    bool deviceAlreadyRead = false;
                    // The relay is found by RelayDM.Id, as in ReadDataFromDmDevice; the ref flag
                    // is not inspected.
                    IWACPBaseClass wapDev = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref deviceAlreadyRead) as IWACPBaseClass;
                    if (wapDev == null) throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);

                    try
                    {
                        using (DMDeviceBaseManager manager = new DMDeviceBaseManager(wapDev.RelayWACP, device.Id, null))
                        {
                            MonitoringInfos infos = manager.DMReceiverInfos;
                            ExtMonitoringInfos exInfos = null;

                            if (infos == null)
                                throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverExInfoData);

                            exInfos = manager.DMReceiverExtInfos;
                            if (exInfos == null)
                                throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverExInfoData);

                            string hardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", (exInfos.HardwareVersion >> 4).ToString("G", CultureInfo.InvariantCulture), (exInfos.HardwareVersion & 0x0f).ToString("G", CultureInfo.InvariantCulture));
                            // The firmware version is the string from the receiver info; the
                            // product name comes from the extended info.
                            string firmwareVersion = infos.FirmwareVersion;
                            string productName = exInfos.ProductName;

                            return new DeviceExtraData(infos.DisplaySerialNumber, new FirmwareVersion(firmwareVersion), new HardwareVersion(hardwareVersion), productName, exInfos.CustomerName, "", true, false, true);
                        }
                    }
                    catch
                    {
                        // The bare catch rewraps everything, including the ReadDataExceptions
                        // above, as ReadDMDataProcessError.
                        throw new ReadDataException(ReadDataException.Failure.ReadDMDataProcessError);
                    }

                }
            }
            else
            {
                if (device.recvInfo != null)
                {
                    string hardwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", ((((byte)device.recvInfo.HWVersion) >> 4).ToString("G", CultureInfo.InvariantCulture)), ((((byte)device.recvInfo.HWVersion) & 0x0f)).ToString("G", CultureInfo.InvariantCulture));
                    // The software version byte is split the same way, so 0x52 gives firmware
                    // "5.2". The product name is a fixed literal in this mode, and the serial and
                    // names are left empty or null.
                    string firmwareVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", ((((byte)device.recvInfo.SWVersion) >> 4).ToString("G", CultureInfo.InvariantCulture)), ((((byte)device.recvInfo.SWVersion) & 0x0f)).ToString("G", CultureInfo.InvariantCulture));

                    string productName = "IonoInBootloader";

                    return new DeviceExtraData("", new FirmwareVersion(firmwareVersion), new HardwareVersion(hardwareVersion), productName, null, null, false, false, false);
                }
                else
                {
                    throw new ReadDataException(ReadDataException.Failure.DownloadModeError);
                }
            }
        }
        /// <summary>
        /// Writes the name to usb device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="clientName">Name of the client.</param>
        /// <param name="clientFirstname">The client firstname.</param>
        /// <returns>bool.</returns>

        public bool WriteNamesToUsbDevice(IDevice device, string clientName, string clientFirstname)
        {
            // Same on-demand monitor start as the other USB methods.
            if (!USBDeviceMonitor.IsStarted)
            {
                USBDeviceMonitor.Start();
                while (!USBDeviceMonitor.IsRegistered) ;
            }

            bool deviceAlreadyRead = false;
            // The lookup uses the device's own Id. A missing device, or one without configuration
            // access, raises NotSupported outside the try, so the caller gets an exception rather
            // than false.
            IConfigurationClass wapDev = USBMonitor.GetUSBDevice(device.Id, ref deviceAlreadyRead) as IConfigurationClass;
            if (wapDev == null) throw new ReadDataException(ReadDataException.Failure.NotSupported);


            try
            {
                // Despite its variable name, this holds the clientName item, which is optional:
                // when absent the name step is skipped. The stored item is read by Index, its
                // Value is replaced, and the whole item is written back.
                ConfigItem elrotoSerialNumberItem = ConfigItems.GetItem((IWAPlinkBaseClass)wapDev, "clientName");
                if (elrotoSerialNumberItem != null)
                {
                    ConfigItem elrotoSerialItem = wapDev.ReadData(elrotoSerialNumberItem.Index);
                    elrotoSerialItem.Value = clientName;

                    // A failed name write returns false before the first name is touched.
                    if (!wapDev.WriteData(elrotoSerialItem))
                        return false;

                }

                // The first name is written after the name with no rollback, so a false result
                // here leaves the new name stored.
                elrotoSerialNumberItem = ConfigItems.GetItem((IWAPlinkBaseClass)wapDev, "clientFirstName");

                ConfigItem elrotoSerialItem2 = wapDev.ReadData(elrotoSerialNumberItem.Index);
                elrotoSerialItem2.Value = clientFirstname;
                return wapDev.WriteData(elrotoSerialItem2);

            }
            catch
            {
                // Any exception from lookup, read or write inside the try is reported as false
                // rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// Writes the name to dm device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="clientName">Name of the client.</param>
        /// <returns>bool.</returns>
        /// <exception cref="Norlebex.TelviTro.Platform.Tasks.Device.WriteDataException">WriteDataException.Failure.WriteDMDataProcessError</exception>
        /// <exception cref="Norlebex.TelviTro.Platform.Tasks.Device.ReadDataException">ReadDataException.Failure.ReadDMReceiverData</exception>
        /// <exception cref="Norlebex.TelviTro.Platform.Tasks.Device.WriteDataException">WriteDataException.Failure.WriteDMReceiverError</exception>
        public bool WriteNamesToDMDevice(IDevice device, string clientName)
        {
            // A null device raises a WriteDataException, while a device that is not wireless or
            // has no relay raises a ReadDataException.
            if (device == null)
            {
                throw new WriteDataException(WriteDataException.Failure.WriteDMDataProcessError);
            }

            if (!device.isWireless || (device.isWireless && device.RelayDM == null))
            {
                throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);
            }

            bool deviceAlreadyRead = false;
            // The receiver is reached through its relay, looked up by RelayDM.Id; a relay without
            // WACP support raises ReadDMReceiverData.
            IWACPBaseClass wapDev = USBMonitor.GetUSBDevice(device.RelayDM.Id, ref deviceAlreadyRead) as IWACPBaseClass;
            if (wapDev == null) throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);

            bool bRes = false;
            byte retryCounter = 0;
            try
            {
                // The manager is opened for the receiver Id, and both info reads must be non-null
                // before SetName is sent. SetName goes through the relay's WACP object directly,
                // not through the manager.
                using (DMDeviceBaseManager manager = new DMDeviceBaseManager(wapDev.RelayWACP, device.Id, null))
                {
                    MonitoringInfos infos = manager.DMReceiverInfos;
                    ExtMonitoringInfos exInfos = null;

                    if (infos == null)
                        throw new WriteDataException(WriteDataException.Failure.WriteDMReceiverError);


                    exInfos = manager.DMReceiverExtInfos;
                    if (exInfos == null)
                        throw new WriteDataException(WriteDataException.Failure.WriteDMReceiverError);

                    // retryCounter is set by SetName as its out error code, but its value
                    // is not used after the call.
                    bRes = wapDev.RelayWACP.SetName(clientName, out retryCounter);


                }
            }
            catch (WACPMessageExceptions e)
            {
                // DeviceIsBusy is the only reason reported as a ReadDataException; all other
                // reasons, including unlisted ones, become write failures.
                switch (e.Reason)
                {
                    case WACPMessageExceptions.Failure.InvalidInput: throw new WriteDataException(WriteDataException.Failure.WriteDMDataProcessError);
                    case WACPMessageExceptions.Failure.DeviceIsBusy: throw new ReadDataException(ReadDataException.Failure.ReadDMReceiverData);
                    case WACPMessageExceptions.Failure.HardwareError: throw new WriteDataException(WriteDataException.Failure.WriteDMReceiverError);
                    case WACPMessageExceptions.Failure.WrongCRC: throw new WriteDataException(WriteDataException.Failure.WriteDMReceiverError);
                    default: throw new WriteDataException(WriteDataException.Failure.WriteDMDataProcessError);
                }
            }
            catch (Exception) { throw new WriteDataException(WriteDataException.Failure.WriteDMReceiverError); }
            // Reached only when SetName returned without throwing; a false result from it is
            // returned as is, not turned into an exception.
            return bRes;
        }
    }
}
