using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Erases flash by area object or by area type.
    /// </summary>
    public interface IFlashEraserClass : IBootloaderBaseClass
    {
        /// <summary>
        /// List of flash memory areas supported by device
        /// </summary>
        IEnumerable<MemoryArea> MemoryAreas { get; }

        /// <summary>
        /// Erases given flash working area (if not empty!)
        /// </summary>
        /// <param name="area">flash working area to erase</param>
        /// <returns>true if successful</returns>
        bool EraseMemoryArea(MemoryArea area);

        /// <summary>
        /// Erases flash memory area corresponding to given type
        /// </summary>
        /// <param name="type">flash memory area type to erase</param>
        /// <returns>true if the memory area has been erased properly</returns>
        bool EraseMemoryArea(MemoryAreaType type);
    }
}
