using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using Norlebex.TelviTro.Platform.Device.Devices.ARM9;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Devices.Helios;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Devices
{
    /// <summary>
    /// Keeps the list of the connected USB HID accessories. Each HID interface found through
    /// NativeMethods is opened as a HidDevice and turned into the device class its USB identity
    /// names in DeviceClasses. The list is refreshed by a background thread while the monitor is
    /// registered, except in silent mode.
    /// </summary>
    public class USBDeviceMonitor
    {
        #region Fields

        /// <summary>
        /// Vendor id of the Elroto accessories, in application and in bootloader mode.
        /// </summary>
        private const int ElrotoVendorId = 0x1A2B;

        /// <summary>
        /// The one table from USB identity (product id under ElrotoVendorId) to device class.
        /// Product ids 0x01xx are ARM9 devices, 0x02xx Helios devices, 0x0Fxx bootloaders.
        /// </summary>
        private static readonly IDictionary<int, Func<HidDevice, IElrotoDevice>> DeviceClasses = new Dictionary<int, Func<HidDevice, IElrotoDevice>>()
        {
            // ARM9 / WAPLink, application mode
            { 0x0100, hid => new ARM9Device(hid) },
            { 0x0101, hid => new SoundfieldDevice(hid) },
            { 0x0102, hid => new OldSoundfieldDevice(hid) },
            { 0x0103, hid => new UranusDevice(hid) },
            { 0x0104, hid => new UranusDeviceTX15(hid) },
            { 0x0105, hid => new SaturnDevice(hid) },
            { 0x0106, hid => new SaturnDeviceTX14(hid) },
            { 0x0107, hid => new DynSLDevice(hid) },
            { 0x0108, hid => new AudioDongleDevice(hid) },
            { 0x0109, hid => new WallPilotDDevice(hid) },
            { 0x010A, hid => new DigiMasterXDevice(hid) },
            // Helios, application mode
            { 0x0200, hid => new HeliosDevice(hid) },
            { 0x0201, hid => new HeliosWimbledonDevice(hid) },
            { 0x0202, hid => new CalaisMediaStreamer(hid) },
            { 0x0203, hid => new CalaisMediaStreamer3(hid) },
            { 0x0204, hid => new CalaisMediaStreamerDolby(hid) },
            { 0x0205, hid => new CasablancaCharger(hid) },
            { 0x0206, hid => new CovertC(hid) },
            { 0x0207, hid => new Digimaster2_5000(hid) },
            { 0x0208, hid => new Digimaster2_7000(hid) },
            { 0x0209, hid => new MozartWLC(hid) },
            { 0x020A, hid => new RogerBaseStation(hid) },
            { 0x020B, hid => new RogerClipOnMic(hid) },
            { 0x020C, hid => new RogerEasyPen(hid) },
            { 0x020D, hid => new RogerMachuPicchu(hid) },
            { 0x020E, hid => new RogerNeckLoop(hid) },
            { 0x020F, hid => new RogerOn(hid) },
            { 0x0210, hid => new RogerOnDocking(hid) },
            { 0x0211, hid => new RogerOnWimbledon(hid) },
            { 0x0212, hid => new RogerPartnerMic(hid) },
            { 0x0213, hid => new RogerPen(hid) },
            { 0x0214, hid => new RogerPeniN(hid) },
            { 0x0215, hid => new RogerRepeater(hid) },
            { 0x0216, hid => new RogerSFTouchscreenMic(hid) },
            { 0x0217, hid => new RogerSelect(hid) },
            { 0x0218, hid => new RogerSelectiN(hid) },
            { 0x0219, hid => new RogerTableMic(hid) },
            { 0x021A, hid => new RogerTableMic2(hid) },
            { 0x021B, hid => new RogerTableMic2iN(hid) },
            { 0x021C, hid => new RogerTouchscreenMicC(hid) },
            { 0x021D, hid => new RogerTouchscreenMicS(hid) },
            { 0x021E, hid => new SlimDesignCharger(hid) },
            { 0x021F, hid => new TitaniaHub(hid) },
            { 0x0220, hid => new TitaniaMicrophone(hid) },
            { 0x0221, hid => new TitaniaPassaround(hid) },
            // Bootloader mode
            { 0x0F00, hid => new ARM9BootloaderDevice(hid) },
            { 0x0F01, hid => new SoundfieldBootloaderDevice(hid) },
            { 0x0F02, hid => new OldSoundfieldBootloaderDevice(hid) },
            { 0x0F03, hid => new UranusBootloaderDevice(hid) },
            { 0x0F04, hid => new SaturnBootloaderDevice(hid) },
            { 0x0F05, hid => new SaturnNewBootloaderDevice(hid) },
            { 0x0F06, hid => new DynSLBootloaderDevice(hid) },
            { 0x0F07, hid => new HeliosBootloaderDevice(hid) },
        };

        /// <summary>
        /// Interval of the background refresh of the device list.
        /// </summary>
        private const int RefreshInterval = 500;

        /// <summary>
        /// Wait after a reboot order before the device is looked for again, then the delay and the
        /// number of the lookups.
        /// </summary>
        private const int RebootDelay = 2000;
        private const int ReDetectDelay = 250;
        private const int MaxReDetectAttempts = 60;

        private static readonly object syncRoot = new object();
        private static USBDeviceMonitor instance;
        private static bool isStarted;
        private static bool isRegistered;

        /// <summary>
        /// Devices keyed by their HID device path.
        /// </summary>
        private readonly IDictionary<string, IElrotoDevice> devices = new Dictionary<string, IElrotoDevice>();
        private volatile bool silent;
        private volatile bool rebooting;
        private Thread refreshThread;

        #endregion

        #region Construction

        private USBDeviceMonitor()
        {
        }

        #endregion

        #region Static members

        public static bool IsStarted
        {
            get { return isStarted; }
        }

        public static bool IsRegistered
        {
            get { return isRegistered; }
        }

        /// <summary>
        /// A snapshot of the connected devices.
        /// </summary>
        public static IList<IElrotoDevice> Devices
        {
            get
            {
                lock (syncRoot)
                {
                    return GetInstance().devices.Values.ToList();
                }
            }
        }

        public static USBDeviceMonitor GetInstance()
        {
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new USBDeviceMonitor();
                }
                return instance;
            }
        }

        /// <summary>
        /// Reads the connected devices once, then keeps the list current on a background thread.
        /// Registration is done when this returns.
        /// </summary>
        public static void Start()
        {
            USBDeviceMonitor monitor = GetInstance();
            lock (syncRoot)
            {
                if (isStarted)
                {
                    return;
                }
                monitor.Refresh();
                isStarted = true;
                isRegistered = true;
                monitor.refreshThread = new Thread(monitor.RefreshLoop);
                monitor.refreshThread.IsBackground = true;
                monitor.refreshThread.Start();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the connected device with the given internal id, or null. justInBootloaderMode
        /// tells whether that device is in bootloader mode.
        /// </summary>
        public IElrotoDevice GetUSBDevice(uint id, ref bool justInBootloaderMode)
        {
            IElrotoDevice device = Devices.FirstOrDefault(d => d.Id == id && !(d is NoDevice) && !(d is UnknownDevice));
            justInBootloaderMode = device is IBootloaderBaseClass;
            return device;
        }

        /// <summary>
        /// Returns the first connected device that relays WACP and WFU to a DM receiver, or null.
        /// </summary>
        public IWAPlinkBaseClass GetDMRelay()
        {
            return Devices.FirstOrDefault(d => d is IWAPlinkBaseClass && d is IWACPBaseClass && d is IWFUBaseClass) as IWAPlinkBaseClass;
        }

        /// <summary>
        /// In silent mode the list is not refreshed, so no device is opened while one is flashed.
        /// </summary>
        public void SilentMode(bool enable)
        {
            silent = enable;
        }

        /// <summary>
        /// Stops keeping the list current; Start registers again.
        /// </summary>
        public void UnregisterNotification()
        {
            lock (syncRoot)
            {
                isRegistered = false;
                isStarted = false;
            }
        }

        /// <summary>
        /// Closes every device and empties the list.
        /// </summary>
        public void ForceRemovalOfAllDevicesInInternalList()
        {
            lock (syncRoot)
            {
                foreach (IElrotoDevice device in devices.Values)
                {
                    device.ForceHandleClosing();
                }
                devices.Clear();
            }
        }

        public bool RebootDevice(ref IElrotoDevice device, RebootType rebootMode, ref StringBuilder lastError)
        {
            return RebootDevice(ref device, rebootMode, ref lastError, 0, 0, 1, null);
        }

        /// <summary>
        /// Sends the reboot order, then waits for the device with the same id to come back in the
        /// mode asked for (bootloader or application) and returns that new instance in device.
        /// </summary>
        public bool RebootDevice(ref IElrotoDevice device, RebootType rebootMode, ref StringBuilder lastError,
            uint currentPct, int currentStep, int totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure)
        {
            IRebootClass rebootDevice = device as IRebootClass;
            if (rebootDevice == null)
            {
                lastError.AppendFormat(CultureInfo.InvariantCulture, "Device {0} cannot be rebooted.", device);
                return false;
            }

            uint id = device.Id;
            // Bootloader, BOOTLOADER and BootLoader all name the bootloader mode.
            bool toBootloader = string.Equals(rebootMode.ToString(), "Bootloader", StringComparison.OrdinalIgnoreCase);
            rebooting = true;
            try
            {
                // A Helios application only reboots normally over WAPLink: the Helios helper, which
                // talks to the device itself, brings it into its bootloader. The generation-2 helper
                // does so for every platform generation (the firmware to come, and so its helper, is not known here).
                bool ordered = toBootloader && device is HeliosDevice
                    ? new HeliosEngine(2).rebootInBootloader() == HeliosEngineReturnCode.HE_OK
                    : rebootDevice.RebootInMode(rebootMode);
                if (!ordered)
                {
                    lastError.AppendFormat(CultureInfo.InvariantCulture, "Device {0} refused the reboot in mode {1}.", device, rebootMode);
                    return false;
                }

                // The old instance is dropped at once: the device leaves the bus while it restarts.
                lock (syncRoot)
                {
                    device.ForceHandleClosing();
                    devices.Remove(device.UniqueKey);
                }
                Thread.Sleep(RebootDelay);

                for (int attempt = 1; attempt <= MaxReDetectAttempts; attempt++)
                {
                    Refresh();
                    IElrotoDevice found = Devices.FirstOrDefault(d => d.Id == id && (d is IBootloaderBaseClass) == toBootloader);
                    if (callBackProcedure != null && totalNbOfSteps > 0)
                    {
                        callBackProcedure(currentPct + (uint)(attempt * 100 / MaxReDetectAttempts / totalNbOfSteps), "Rebooting device");
                    }
                    if (found != null)
                    {
                        device = found;
                        return true;
                    }
                    Thread.Sleep(ReDetectDelay);
                }

                lastError.AppendFormat(CultureInfo.InvariantCulture, "Device 0x{0:X8} was not detected again in mode {1}.", id, rebootMode);
                return false;
            }
            finally
            {
                rebooting = false;
            }
        }

        #endregion

        #region Private methods

        private void RefreshLoop()
        {
            while (isRegistered)
            {
                if (!silent && !rebooting)
                {
                    Refresh();
                }
                Thread.Sleep(RefreshInterval);
            }
        }

        /// <summary>
        /// Drops the devices that are gone and adds the ones that came.
        /// </summary>
        private void Refresh()
        {
            IDictionary<string, string> present;
            try
            {
                present = NativeMethods.GetHidDevicePaths();
            }
            catch (Exception)
            {
                // no HID enumeration available: the list stays as it is
                return;
            }

            lock (syncRoot)
            {
                foreach (string path in devices.Keys.Where(p => !present.ContainsKey(p)).ToList())
                {
                    devices[path].ForceHandleClosing();
                    devices.Remove(path);
                }

                foreach (KeyValuePair<string, string> hid in present)
                {
                    if (devices.ContainsKey(hid.Key))
                    {
                        continue;
                    }
                    try
                    {
                        IElrotoDevice device = CreateDevice(new HidDevice(hid.Key, hid.Value));
                        if (device != null)
                        {
                            devices.Add(hid.Key, device);
                        }
                    }
                    catch (Exception)
                    {
                        // a device that fails to open is tried again on the next refresh
                    }
                }
            }
        }

        /// <summary>
        /// NoDevice when the HID identity cannot be read, null for other vendors, UnknownDevice for
        /// an Elroto product id missing from DeviceClasses.
        /// </summary>
        private static IElrotoDevice CreateDevice(HidDevice hidDevice)
        {
            if (hidDevice.Attributes == null)
            {
                return new NoDevice(hidDevice);
            }
            if (hidDevice.Attributes.VendorId != ElrotoVendorId)
            {
                return null;
            }

            Func<HidDevice, IElrotoDevice> create;
            if (DeviceClasses.TryGetValue(hidDevice.Attributes.ProductId, out create))
            {
                return create(hidDevice);
            }
            return new UnknownDevice(hidDevice);
        }

        #endregion
    }
}
