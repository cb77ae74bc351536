using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of firmware upgrade
    /// </summary>
    public interface IHeliosFirmwareInfoClass
    {
        /// <summary>
        /// Reads the firmware version and step count from a Helios file for the given DLL
        /// generation.
        /// </summary>
        bool GetInfoAboutHeliosFile(FileInfo file, int targetedDllGeneration, ref String FWVersion, ref uint nbOfSteps);
    }
}
