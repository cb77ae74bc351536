using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    /// <summary>
    /// Interface exposed by ElrotoDevice capable of firmware upgrade
    /// </summary>
    public interface IFirmwareInfoClass
    {
        /// <summary>
        /// Helps knowing much much steps will be needed to download the firmware in flash written mode
        /// </summary>
        /// <param name="file">the firmware file</param>
        /// <returns>the nb of steps needed to write the flash</returns>
        uint HowMuchStepsForFlashWriting(FileInfo file);
    }
}
