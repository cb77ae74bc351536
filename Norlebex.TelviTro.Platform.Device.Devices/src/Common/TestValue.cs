namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    /// <summary>
    /// Byte values sent to a device to test the connection; the device echoes them.
    /// </summary>
    public enum TestValue
    {
        Ping = 0x5A,
    }
}
