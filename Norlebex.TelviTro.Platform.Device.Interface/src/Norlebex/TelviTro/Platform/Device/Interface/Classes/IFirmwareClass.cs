using System.IO;
using System.Linq;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using SharpZipLib = ICSharpCode.SharpZipLib.Zip;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of firmware upgrade
    /// </summary>
    public interface IFirmwareClass : IBootloaderBaseClass
    {
        /// <summary>
        /// Firmware-capable bootloader device.
        /// </summary>
        uint ReadChecksum();
        /// <summary>
        /// Check this first; the download below takes for granted that the file matches the device.
        /// </summary>
        bool CanDownloadFirmware(FileInfo file);
        /// <summary>
        /// Gives the step count so callers can size totalProgressSteps before calling
        /// DownloadFirmware.
        /// </summary>
        uint HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file);
        /// <summary>
        /// The percentage and step counters are advanced in place across phases, out of
        /// progressTotalSteps.
        /// </summary>
        bool DownloadFirmware(FileInfo file, DownloadProgress cb, ref uint currentPercentage, ref int progressStep, int progressTotalSteps);
    }

    /// <summary>
    /// Interface exposed by ElrotoDevice capable of firmware upgrade
    /// This version can be used ReadChecksum2 which is faster to read the CRC from device.
    /// </summary>
    public interface IFirmwareClass2 : IFirmwareClass
    {
        /// <summary>
        /// Read the checksum (CRC) from HW device (from boot flash).
        /// This command is not supported by all versions of bootloader.
        /// </summary>
        /// <param name="startAddress">start address of the checksum calculation</param>
        /// <param name="count">size of the section to calculate the checksum on. count: 0xFFFFFFFF: CRC over complete bootloader image </param>
        /// <returns>0: problem during read checksum operation: feature not supported or device response PBL_General</returns>
        uint ReadChecksum2(uint startAddress, uint count);
    }
}
