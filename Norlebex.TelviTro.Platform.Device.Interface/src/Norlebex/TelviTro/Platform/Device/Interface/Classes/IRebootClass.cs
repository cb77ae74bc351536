using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Types supported by reboot command
    /// </summary>
    public enum RebootType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Reboots in firmware mode
        /// </summary>
        Firmware,
        /// <summary>
        /// Reboots in boostrap mode
        /// </summary>
        Bootloader,
        /// <summary>
        /// Reboots in manufacturing mode
        /// </summary>
        Manufacturing,

        // Other spellings of the members above, as the device families name them
        Normal = Firmware,
        Application = Firmware,
        Program = Firmware,
        Software = Firmware,
        Device = Firmware,
        WAPLINK = Firmware,
        RT_NORMAL = Firmware,
        BootLoader = Bootloader,
        BOOTLOADER = Bootloader,

        Debug = 4,
        ApplicationSdMemory,
        ClickDecoderAndLoader,
        RT_FACTORY_RESET,
        RT_FACTORY_RESET_IOHANDLE_OPENED,
        // A Helios bootloader sends these three as their value minus one, so they stay in this order
        HeliosNormalMode,
        HeliosNormalModeBootloaderNotLaunched,
        HeliosNormalModeBootloaderNotLaunchedAndMemoryFreed,
    }

    /// <summary>
    /// Rebooting is a useful facility of the device.
    /// </summary>
    /// <example>To update the firmware, you need to be in bootloader mode and you may stay in bootloader
    /// when the firmware update is done.</example>
    public interface IRebootClass : IElrotoDevice
    {
        /// <summary>
        /// Reboots device into given mode
        /// </summary>
        /// <param name="type">the mode to reboot into</param>
        /// <returns></returns>
        bool RebootInMode(RebootType type);

        /// <summary>
        /// Reboots device into given mode
        /// </summary>
        /// <param name="type">the mode to reboot into</param>
        /// <param name="bLeaveIOHandleOpened">if set to false or if the mode is different from the one I am 
        ///                                    (firmware, bootstrap, manufacturing), then the IO handle is closed.</param>
        /// <returns></returns>
        bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened);
    }    
}
