/*
 * Abstract base for the device task exceptions, so one catch handles them all.
 */
using System;

namespace Norlebex.TelviTro.Platform.Tasks.Device
{
    public abstract class DeviceException : Exception
    {
    }
}
