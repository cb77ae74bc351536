using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of having error data in its bootloader FS
    /// </summary>
    public interface IErrorLoggerClass : IBootloaderBaseClass
    {
        /// <summary>
        /// Erases the error log kept in the bootloader file system.
        /// </summary>
        bool EraseErrorLog();
        /// <summary>
        /// Returns the stored error log entries.
        /// </summary>
        IList<ErrorLog> ReadErrorLog();
    }
}
