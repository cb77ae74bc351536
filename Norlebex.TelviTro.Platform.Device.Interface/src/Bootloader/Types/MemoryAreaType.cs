namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
    /// <summary>
    /// Memory area on flash
    /// </summary>
    public enum MemoryAreaType
    {
        /// <summary>
        /// Unknown memory area
        /// </summary>
        Unknown,
        /// <summary>
        /// Bootloader
        /// </summary>
        Bootloader,
        /// <summary>
        /// Firmware
        /// </summary>
        Firmware,
        /// <summary>
        /// RomFS
        /// </summary>
        RomFS,
        /// <summary>
        /// Database
        /// </summary>
        Database,
        /// <summary>
        /// Protected Data
        /// </summary>
        ProtectedData,
        /// <summary>
        /// Error log
        /// </summary>
        ErrorLog,

        Journal,

        // Other names of the error log area
        Errorlog = ErrorLog,
        ErrorLogArea = ErrorLog,
        EventLogs = ErrorLog,
        Logs = ErrorLog,
    }
}
