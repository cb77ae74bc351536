using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth
{
    /// <summary>
    /// current gives the progress value for the stage.
    /// </summary>
    public delegate void DfuDownloadProgress(DfuProgress progress, UInt32 current);

    /// <summary>
    /// Stages of a Bluetooth DFU download, reported in order.
    /// </summary>
    public enum DfuProgress
    {
        /// <summary>
        /// Unknown state
        /// </summary>
        DFU_PROGRESS_UNKNOWN,
        /// <summary>
        /// Connecting to the accessory
        /// </summary>
        DFU_PROGRESS_CONNECTING,
        /// <summary>
        /// The accessory has been reset
        /// </summary>
        DFU_PROGRESS_UPDATING,
        /// <summary>
        /// The file has been downloaded successfully and the accessory is being reset
        /// </summary>
        DFU_PROGRESS_FINISHING,

        Connect = DFU_PROGRESS_CONNECTING,
        Flashing = DFU_PROGRESS_UPDATING,
        Finishing = DFU_PROGRESS_FINISHING,
    }
}
