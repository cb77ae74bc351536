/*
 * Answers device-access requests from the Calais emulator window instead of from real hardware.
 * Creating the service shows the window beside the application's main window. USB detection
 * returns the devices currently listed in the window's view model, and every other operation
 * throws NotSupportedException.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public class DeviceAccessorService : IDeviceAccessorService
    {
        private readonly CalaisEmulatorWindow _calaisEmulatorWindow;

        /// <summary>
        /// Show runs before positioning. The window gets the main window's top edge, and its left
        /// edge is placed at the main window's right side: a main window with Left 100 and Width
        /// 800 puts it at Left 900.
        /// </summary>
        public DeviceAccessorService(CalaisEmulatorWindow calaisEmulatorWindow)
        {
            _calaisEmulatorWindow = calaisEmulatorWindow;
            _calaisEmulatorWindow.Show();
            var mainWindow = System.Windows.Application.Current.MainWindow;
            _calaisEmulatorWindow.Left = mainWindow.Left + mainWindow.Width;
            _calaisEmulatorWindow.Top = mainWindow.Top;
        }

        /// <summary>
        /// blnAll is ignored. The result is a new list, so devices added or removed in the window
        /// later don't change a list already returned.
        /// </summary>
        public IList<IDevice> DetectUsbDevice(bool blnAll)
        {
            return _calaisEmulatorWindow.CalaisEmulatorViewModel.Devices.Select(x => x.Device).ToList();
        }

        public DeviceData ReadDataFromUsbDevice(IDevice device)
        {
            throw new NotSupportedException();
        }

        public IDevice DetectDmDevice(Action callbackRelayDetected)
        {
            throw new NotSupportedException();
        }

        public DeviceData ReadDataFromDmDevice(IDevice device)
        {
            throw new NotSupportedException();
        }

        public DeviceExtraData ReadExtraDataFromDmDevice(IDevice device)
        {
            throw new NotSupportedException();
        }

        public bool WriteNamesToUsbDevice(IDevice device, string clientName, string clientFirstname)
        {
            throw new NotSupportedException();
        }

        public bool WriteNamesToDMDevice(IDevice device, string clientName)
        {
            throw new NotSupportedException();
        }

        public bool CloseLinkWithAllDetectedUSBDevices()
        {
            throw new NotSupportedException();
        }
    }
}
