/*
 * Wraps one device reference, stored as given when constructed and exposed read-only through
 * Device, so event handlers can see which device raised the event.
 */
using System;

using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Device.Devices
{
    public class DeviceEventArgs : EventArgs
    {
        IElrotoDevice device;

        public DeviceEventArgs(IElrotoDevice device)
        {
            this.device = device;
        }

        public IElrotoDevice Device { get { return device; } }
    }
}
