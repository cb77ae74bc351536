using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of having debug data in its bootloader FS
    /// </summary>
    public interface IDebugDataClass : IBootloaderBaseClass
    {
        /// <summary>
        /// Returns the debug entries stored in the bootloader file system.
        /// </summary>
        IList<DebugEntry> ReadDebugEntries();
        /// <summary>
        /// Clears the stored debug data; a later read is expected to return fewer entries or none.
        /// </summary>
        bool EraseDebugData();
    }
}
