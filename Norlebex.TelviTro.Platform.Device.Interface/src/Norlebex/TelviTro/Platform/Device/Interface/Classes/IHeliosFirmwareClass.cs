/*
 * Declares the Helios firmware update contract. It covers checking a file, choosing a helper DLL
 * generation from a target version and device type, reading image info and progress state details
 * from a file, and downloading.
 */
using System;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of firmware upgrade
    /// </summary>
    public interface IHeliosFirmwareClass : IHeliosBootloaderBaseClass
    {
        bool CanDownloadFirmware(FileInfo file);
        uint RetrieveDLLGeneration(String targeteFwVersion, ushort deviceType);
        bool RetrieveFWInfoFromHeliosFile(FileInfo file, uint dllGeneration, ref String imageInfos, ref uint nbOfStepsNeeded);
        bool RetrieveProgressStateDetails(FileInfo file, int dllGeneration, uint actualProgressState, ref String progressStateDetails);
        /// <summary>
        /// The percentage and step are passed by ref, so the values they hold after the download
        /// are visible to the caller.
        /// </summary>
        bool DownloadFirmware(FileInfo file, uint heliosHelperDllGeneration, String heliosSerialNumber,
                              DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep,
                              int totalProgressSteps, uint nMaxStepsDuringFWUpdate);
    }
}
