/*
 * Declares how configuration items on a WAPlink device are read and written, addressed by 16-bit
 * type numbers, and how they are committed to a flash partition. A second contract reads items
 * from an internal description keyed by layout versions.
 */
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;
using Norlebex.TelviTro.Platform.Globals;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public interface IConfigurationClass : IWAPlinkBaseClass
    {
        IList<ConfigItem> ReadData(ICollection<UInt16> types);
        /// <summary>
        /// This overload takes the caller's progress values by value together with a callback, so
        /// progress reaches the caller only through the callback.
        /// </summary>
        IList<ConfigItem> ReadData(ICollection<UInt16> types, uint currentPct, int currentStep, int totalNbOfSteps, Globals.Globals.InstallFirmwareProgressCallback callBackProcedure);
        ConfigItem ReadData(UInt16 type); 
        Int32 WriteData(ICollection<ConfigItem> items);
        bool WriteData(ConfigItem item);
        bool CommitData(FlashPartitionType type);
    }

    public interface IConfigurationInspectionClass
    {
        IList<ConfigItem> ReadDataFromInternalDescription(ICollection<UInt16> types, int layoutVersion, int commonLayoutVersion);
    }
}
