namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    /// <summary>
    /// Helios platform generations, as kept in a device's platformGen byte.
    /// </summary>
    public static class PlatformDevice
    {
        public const byte GEN1 = 1;
        public const byte GEN2 = 2;
    }
}
