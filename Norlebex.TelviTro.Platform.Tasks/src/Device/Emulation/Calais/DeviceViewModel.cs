/*
 * List entry for one emulated device. It exposes the device and its id for binding and for the
 * duplicate-id check in Add. Its remove command deletes this entry from the collection it was
 * created with, which is the view model's Devices list.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public class DeviceViewModel
    {
        private readonly ObservableCollection<DeviceViewModel> _deviceCollection;

        public DeviceViewModel(IDevice device, ObservableCollection<DeviceViewModel> deviceCollection)
        {
            Device = device;
            _deviceCollection = deviceCollection;
            RemoveDeviceCommand = new Command(Remove);
        }

        public uint DeviceId => Device.Id;

        public IDevice Device { get; }

        public ICommand RemoveDeviceCommand { get; }

        private void Remove()
        {
            _deviceCollection.Remove(this);
        }
    }
}
