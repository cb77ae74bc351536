/*
 * Holds the state of the Calais emulator window: a catalogue of emulatable device kinds, firmware
 * version strings, the list of emulated devices, and the outcome the next firmware installation
 * should have. The window binds to this model. The Calais DeviceAccessorService reads Devices to
 * answer USB detection, and the Calais DeviceFirmwareService reads and resets InstallationResult
 * while installing. Add combines SelectedDevice and FirmwareVersion into a new emulated Device,
 * wrapped in a DeviceViewModel that can later remove itself from the same collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    /// <summary>
    /// Pairs the device type number and the product name that an emulated device is created with;
    /// Add looks it up by catalogue key.
    /// </summary>
    public class DeviceInformation
    {
        public ushort DeviceType;
        public string DeviceName;

        public DeviceInformation(ushort deviceType, string deviceName)
        {
            DeviceType = deviceType;
            DeviceName = deviceName;
        }
    }

    public class CalaisEmulatorViewModel : INotifyPropertyChanged
    {
        private InstallationResult _installationResult = InstallationResult.Success;

        /// <summary>
        /// Catalogue keyed by the name shown in the device list; Add indexes it with
        /// SelectedDevice, so SelectedDevice must hold one of these keys.
        /// </summary>
        private readonly Dictionary<string, DeviceInformation> _deviceDictionary = new Dictionary<string, DeviceInformation>
        {
            { "TVConnector", new DeviceInformation(1067, "Test") },
            { "TVConnector Dolby", new DeviceInformation(1082, "Calais Media Streamer (Emulated)") },
            { "Partner Mic", new DeviceInformation(1079, "Test") }
        };

        public CalaisEmulatorViewModel()
        {
            Devices = new ObservableCollection<DeviceViewModel>();
            AddDeviceCommand = new Command(Add);
            // Preselects the first catalogue key and the first firmware string ("1.1.5"), so Add
            // works before the user picks anything.
            SelectedDevice = DeviceList.First();
            FirmwareVersion = FirmwareList.First();
        }

        public string FirmwareVersion { get; set; }

        public string SelectedDevice { get; set; }

        public IEnumerable<string> DeviceList => _deviceDictionary.Keys;

        public IEnumerable<string> FirmwareList => new[] { "1.1.5", "1.2.5", "1.3.5", "1.4.0" };

        public ObservableCollection<DeviceViewModel> Devices { get; }

        public ICommand AddDeviceCommand { get; }

        public IEnumerable<InstallationResult> InstallationResults => new[] { InstallationResult.Success, InstallationResult.InstallationException, InstallationResult.Exception };

        public InstallationResult InstallationResult
        {
            get { return _installationResult; }
            set
            {
                _installationResult = value;
                this.OnPropertyChanged();
            }
        }

        private void Add()
        {
            uint id;
            var rnd = new System.Random();
            do
            {
                // Draws ids from 0 through 99 and retries until none of the listed devices already
                // uses the id.
                id = (uint)rnd.Next(0, 100);
            } while (Devices.FirstOrDefault(x => x.DeviceId == id) != null);
            
            Devices.Add(new DeviceViewModel(new Device(_deviceDictionary[SelectedDevice].DeviceType, id, _deviceDictionary[SelectedDevice].DeviceName, "Emulated_DSN", new FirmwareVersion(FirmwareVersion), 100, false, false, new CalaisMediaStreamerDevice("DSG000649"), null), Devices));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
