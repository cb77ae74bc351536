using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID.Exceptions;
using Norlebex.TelviTro.Platform.Globals.Log;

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
        Manufacturing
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
