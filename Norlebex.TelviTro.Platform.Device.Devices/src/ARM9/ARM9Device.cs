/*
 * Models a generic ARM9 accessory reached over HID through the WAPlink command set. The
 * constructor prepares the HID channel and reads accessory info from the device. If none comes
 * back, it substitutes a fixed default. It then turns CRC checking off for accessories whose
 * version is below 1.2.0. HowMuchStepsForFlashWriting counts the flash-write tasks in an INI task
 * file, so a caller can size progress reporting before writing flash.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class ARM9Device : WAPlinkBaseDevice, IFirmwareInfoClass
    {
        #region construction

        internal ARM9Device(HidDevice hidDevice)
            : base(hidDevice)
        {
            // The report ID and read timeout are set before the accessory info request, so that
            // first exchange already uses them.
            HidDevice.ReportID = 0x00;
            hidDevice.ReadTimeout = 500;
            accessoryInfo = WAPlinkCommandImpl.GetAccessoryInfo(this);
            // A null reply is replaced with a default AccessoryInfo, so the version check below
            // always has an object to compare.
            if (null == accessoryInfo)
            {
                accessoryInfo = new Interface.Protocols.WAPLink.Types.AccessoryInfo(10, 1, 1, 1, 1, 1, 1, "", 1);
            }

            if (AccessoryInfo.CompareVersionWith(1, 2, 0) < 0)
            {
                this.CrcCheck = false;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Only a file with an .ini extension, in any letter case, is read; any other file gives 0.
        /// Task names are compared case-sensitively, so an INI with three tasks, two of them
        /// flashWrite, gives 2.
        /// </summary>
        public uint HowMuchStepsForFlashWriting(FileInfo file)
        {
            uint nStepsFound = 0;
            if (file == null)
                throw new ArgumentNullException("file");

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                IniFileTaskCollection tasks = new IniFileTaskCollection(file);

                foreach (IniFileTask task in tasks)
                {
                    if (task.TypeName != "flashWrite")
                        continue;

                    nStepsFound++;
                }
            }
            return nStepsFound;
        }

        #endregion

        #region public properties

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.GENERIC_ARM9; } 
        }

        public override string TypeDescription
        {
            get { return @"Generic ARM9"; }
        }

        /// <summary>
        /// Returns string info about current instance. 
        /// </summary>
        /// <returns>Info as string.</returns>
        public override string ToString()
        {
            return "Generic ARM9 " + AccessoryInfo.DeviceSerialNumber;
        }

        #endregion
    }
}
