using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;

namespace Norlebex.TelviTro.Platform.Tasks
{
    /// <summary>
    /// State passed to a task: the images to install, the candidate devices, the target device and
    /// its identity.
    /// </summary>
    public interface ITaskEnvironment
    {
        event EventHandler DevicesChanged; // must be fired to inform about changes in the list

        System.IO.FileInfo FirmwareImage { get; set; }
        System.IO.FileInfo DFUImage { get; set; }
        string DFUVersion { get; set; }

        IList<IElrotoDevice> Devices { get; } // retrieve the list of all suitable devices

        IElrotoDevice Device { get; set; } // the device being worked upon

        uint Id { get; set; } // id of device as Chip-ID on a receiver

        String SerialNumber { get; set; } // serial number of device as displayed on the receiver - may not be unique // this serial number can be prompted by the custom operation UI

        bool UseEmbeddedFirmwares { get; } // should this environment use embedded firmwares?

        TaskParameters TParams { get; set; }
    }
}
