using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth;
using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of BT firmware upgrade
    /// </summary>
    public interface IBluetoothDfuClass : IBootloaderBaseClass
    {
        /// <summary>
        /// Retrieves the version of the BT firmware running on the device
        /// </summary>
        /// <returns>device's BT firmware version (0x000A1001)</returns>
        uint ReadBTFirmwareVersion();

        /// <summary>
        /// Downloads a file to the BT firmware DFU update
        /// </summary>
        /// <param name="file">the .img file to be downloaded. The image file MUST have been extracted from the original .zip file</param>
        /// <returns>true if the file has been downloaded properly, false otherwise</returns>
        bool DownloadBTFirmware(FileInfo file, DownloadProgress cb);
        /// <summary>
        /// >> present on ReSound device only
        /// Determine if the device supports BT
        /// </summary>
        /// <returns></returns>
        bool SupportBT();
    }

    /// <summary>
    /// Called one or more times with updates until finished.
    /// </summary>
    /// <param name="message">a progress message describing one stage of the upload</param>
    /// <param name="percentageOfProgression">the % achieved during progress</param>
    public delegate void DownloadProgress(String message, uint percentageOfProgression);


}
