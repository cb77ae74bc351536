#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

using JetBrains.Annotations;

using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

#endregion

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    /// <summary>
    /// Bootloader-mode driver for Soundfield devices. Unlike Saturn, it has no ROM-FS area and no
    /// protected-data erase by type, and it can back up and restore the database.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class SoundfieldBootloaderDevice : BootloaderBaseDevice, IFirmwareClass, IFlashEraserClass, IRebootClass, IErrorLoggerClass
    {
        #region Constants and Fields

        // ReSharper disable InconsistentNaming

        [ItemNotNull]
        private static readonly MemoryArea[] areas = new[]
                                                         {
                                                             new MemoryArea(
                                                                 "Bootloader", BootloaderStart,
                                                                 BootloaderEnd, true),
                                                             new MemoryArea(
                                                                 "Firmware", ProgramStart,
                                                                 ProgramEnd),
                                                             new MemoryArea(
                                                                 "Error Logs",
                                                                 ErrorLogStart,
                                                                 ErrorLogEnd),
                                                             new MemoryArea(
                                                                 "Debug Data", DebugDataStart,
                                                                 DebugDataEnd),
                                                             new MemoryArea(
                                                                 "Database", DatabaseStart,
                                                                 DatabaseEnd),
                                                             new MemoryArea(
                                                                 "Protected Data",
                                                                 ProtectedDataStart,
                                                                 ProtectedDataEnd),
                                                         };

        private const uint BootloaderStart = 0x000000;

        private const uint BootloaderEnd = BootloaderStart + 65536 - 1;

        private const uint ProgramStart = BootloaderEnd + 1;

        /// <summary>
        /// The firmware area is 6881280 bytes from 0x10000, so it ends at 0x6AFFFF, the same end
        /// address as the Saturn ROM-FS.
        /// </summary>
        private const uint ProgramEnd = ProgramStart + 6881280 - 1;

        /// <summary>
        /// The debug data range includes the error log range (0x750000 to 0x75FFFF), so the "Debug
        /// Data" and "Error Logs" entries overlap.
        /// </summary>
        private const uint DebugDataStart = 0x700000;

        private const uint DebugDataEnd = 0x75FFFF;

        private const uint ErrorLogStart = 0x750000;

        private const uint ErrorLogEnd = 0x75FFFF;

        private const uint ProtectedDataStart = 0x7E0000;

        private const uint ProtectedDataStart2 = ProtectedDataStart + 65536;

        private const uint ProtectedDataEnd = 0x7FFFFF;

        private const uint DatabaseStart = 0x7C0000;

        private const uint DatabaseEnd = 0x7DFFFF;

        private uint id;

        private uint version;

        // ReSharper restore InconsistentNaming
        #endregion

        #region Constructors and Destructors

        internal SoundfieldBootloaderDevice([NotNull] HidDevice hidDevice)
            : base(hidDevice)
        {
            // The short timeout only covers the identity queries. The finally block resets it to 0
            // even if construction throws.
            hidDevice.ReadTimeout = 200; 
            try
            {
                this.version =
                    BootloaderCommandsImpl.ReadVersion(this);
                // A version of 0 means the device did not answer. The handle is closed before
                // throwing, so a failed object does not keep the device open.
                if (this.version == 0)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }

                SoundfieldProtectedData data = this.ReadProtectedData();

                if (null == data)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }

                // The device Id comes from the protected data, so it can only be set after that
                // read succeeds.
                this.id = data.InternalIdNumber;
            }
            finally
            {
                hidDevice.ReadTimeout = 0;
            }
        }

        #endregion

        #region Properties

        [PublicAPI] // Interface implementation API
        public override uint Id
        {
            [DebuggerStepThrough]
            get
            {
                return this.id;
            }
        }

        [PublicAPI] // Interface implementation API
        public override ElrotoDeviceType Type
        {
            [DebuggerStepThrough]
            get
            {
                return ElrotoDeviceType.SoundfieldBootloader;
            }
        }

        [PublicAPI] // Interface implementation API
        public override string TypeDescription
        {
            [DebuggerStepThrough]
            get
            {
                return "Elroto Soundfield Bootloader";
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint Version
        {
            [DebuggerStepThrough]
            get
            {
                return this.version;
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint Revision
        {
            [DebuggerStepThrough]
            get
            {
                // This loader reports no revision numbers, so both revisions are always 0.
                return 0;
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint MinorRevision
        {
            [DebuggerStepThrough]
            get
            {
                return 0;
            }
        }

        #endregion

        #region Public Methods and Operators

        [PublicAPI, Pure] // Interface implementation API
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Soundfield Bootloader 0x{0:X8}",
                this.id);
        }

        /// <summary>
        /// Reads the version number from the device.
        /// </summary>
        /// <returns>the version number of the device.</returns>
        [PublicAPI, Pure] // Interface implementation API
        public uint ReadVersion()
        {
            return BootloaderCommandsImpl.ReadVersion(this);
        }

        [PublicAPI] // Interface implementation API
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool StoreDatabase()
        {
            byte[] data = BootloaderCommandsImpl.ReadMemory(
                this,
                SoundfieldBootloaderDevice.DatabaseStart,
                128 * 1024);
            if (null == data)
            {
                return false;
            }

            try
            {
                // OpenWrite does not truncate an existing file, so old data beyond 128 KiB would
                // stay at the end of a longer earlier dump.
                using (FileStream file = File.OpenWrite("database.dump"))
                {
                    file.Write(data, 0, data.Length);

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        [PublicAPI] // Interface implementation API
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool LoadDatabase()
        {
            try
            {
                FileInfo dumpFile = new FileInfo("database.dump");
                if (!dumpFile.Exists)
                {
                    return false;
                }

                return BootloaderCommandsImpl.
                    DownloadFirmware(
                        this,
                        SoundfieldBootloaderDevice.DatabaseStart,
                        dumpFile,
                        null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the first 48 bytes of the protected area, and returns null if the read fails.
        /// </summary>
        [PublicAPI, CanBeNull] // Interface implementation API
        public SoundfieldProtectedData ReadProtectedData()
        {
            byte[] data = BootloaderCommandsImpl.ReadMemory(
                this,
                SoundfieldBootloaderDevice.ProtectedDataStart,
                48);
            if (null != data)
            {
                return new SoundfieldProtectedData(data);
            }

            return null;
        }

        [PublicAPI] // Interface implementation API
        [MustUseReturnValue] // Interface implementation API
        public bool WriteProtectedData(
            [NotNull] SoundfieldProtectedData data)
        {
            if (null == data)
            {
                throw new ArgumentNullException("data");
            }

            byte[] blocks = data.GetBytes();

            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                SoundfieldBootloaderDevice.ProtectedDataStart,
                SoundfieldBootloaderDevice.ProtectedDataEnd)
                   && BootloaderCommandsImpl.WriteMemory(
                       this,
                       SoundfieldBootloaderDevice.ProtectedDataStart,
                       blocks)
                   && BootloaderCommandsImpl.WriteMemory(
                       this,
                       SoundfieldBootloaderDevice.ProtectedDataStart2,
                       blocks);
        }

        [NotNull, ItemNotNull, PublicAPI] // Interface implementation API
        public IEnumerable<MemoryArea> MemoryAreas
        {
            [DebuggerStepThrough]
            get
            {
                return SoundfieldBootloaderDevice.areas;
            }
        }

        [PublicAPI] // Interface implementation API
        public bool EraseMemoryArea([NotNull] MemoryArea area)
        {
            if (null == area)
            {
                throw new ArgumentNullException("area");
            }

            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                area.StartAddress,
                area.EndAddress);
        }

        /// <summary>
        /// Unlike Saturn, ProtectedData is not handled here and falls through to false. It can only
        /// be erased through its MemoryArea entry.
        /// </summary>
        [PublicAPI] // Interface implementation API
        public bool EraseMemoryArea(MemoryAreaType type)
        {
            switch (type)
            {
                case MemoryAreaType.Bootloader:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                    SoundfieldBootloaderDevice.BootloaderStart,
                    SoundfieldBootloaderDevice.BootloaderEnd);
                case MemoryAreaType.Firmware:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SoundfieldBootloaderDevice.ProgramStart,
                            SoundfieldBootloaderDevice.ProgramEnd);
                case MemoryAreaType.Database:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SoundfieldBootloaderDevice.DatabaseStart,
                            SoundfieldBootloaderDevice.DatabaseEnd);
                case MemoryAreaType.Logs:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SoundfieldBootloaderDevice.ErrorLogStart,
                            SoundfieldBootloaderDevice.ErrorLogEnd);
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Returns the step number that are necessary to complete the Firmware writing.
        /// </summary>
        /// <param name="file">
        /// 	The file parameter with from name, all section addr, crc and checksum 
        ///   data. This file is produced by the Elroto Firmware Compiler on the DM
        ///   server.
        /// </param>
        /// <returns>
        /// 	Returns the step number that are necessary to complete the Firmware writing
        /// 	procedure.
        /// </returns>
        [PublicAPI, Pure] // Interface implementation API
        public uint HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file)
        {
            uint steps = 0;
            if (null == file) 
                throw new ArgumentNullException("file");

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                IniFileTaskCollection iniTasks = new IniFileTaskCollection(file);

                foreach (IniFileTask i in iniTasks)
                {
                    if (i.TypeName == "flashWrite")
                    {
                        ++steps;
                    }
                }
            }

            return steps;
        }

        /// <summary>
        /// Returns whether the firmware can be downloaded to the hardware in bootloader mode.
        /// </summary>
        /// <param name="file">
        /// The file parameter with from name, all section addr, crc and checksum data.
        /// This file is produced by the Elroto Firmware Compiler on the DM server.
        /// </param>
        /// <returns>Can the firmware can be downloaded to the hardware in bootloader mode</returns>
        [PublicAPI, Pure] // Interface implementation API
        public bool CanDownloadFirmware([NotNull] FileInfo file)
        {
            if (null == file) 
                throw new ArgumentNullException("file");

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                bool result = false;
                IniFileTaskCollection iniTasks = new IniFileTaskCollection(file);

                foreach (IniFileTask i in iniTasks)
                {
                    if (!File.Exists(i.DirName + Path.DirectorySeparatorChar + i.FileName)) 
                        return false; // If one file is missing
                    
                    // return failed.
                    // Else return result.
                    result = true;
                }

                return result;
            }

            return file.Exists;
        }

        /// <summary>
        /// Start the firmware flashing procedure.
        /// </summary>
        /// <param name="file">
        /// The file parameter with from name, all section addr, crc and checksum data.
        /// This file is produced by the Elroto Firmware Compiler on the DM server.
        /// </param>
        /// <param name="cb">
        /// An delegate that will be called during flashing to indicate progress
        /// </param>
        /// <param name="currentPercentage">
        /// Process for one flash command in percent.
        /// I.e. number of sectors erase finished in percent.
        /// Or number of sectors written in percent.
        /// </param>
        /// <param name="currentProgressStep">
        /// Current progress step, that is indicate how much flash
        /// commands from the file was executed.
        /// </param>
        /// <param name="totalProgressSteps">
        /// Total progress step, that is indicate how much flash
        /// commands are in the ini file.
        /// This property you can get with HowMuchStepsForFlashWritingInBootloaderMode() class function.
        /// </param>
        /// <returns>Exit from flash loop.</returns>
        [PublicAPI] // Interface implementation API
        public bool DownloadFirmware([NotNull] FileInfo file, DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep, int totalProgressSteps)
        {
            if (null == file) 
                throw new ArgumentNullException("file");

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                // Filter for Task: "flashWipe" 
                // To load the Task "flashWrite"

                IniFileTaskCollection iniTasks = new IniFileTaskCollection(file);

                foreach (IniFileTask i in iniTasks)
                {
                    if (i.TypeName == "flashWrite")
                    {
                        if (
                            !BootloaderCommandsImpl.DownloadFirmware(
                                this,
                                i,
                                cb,
                                currentPercentage,
                                currentProgressStep,
                                totalProgressSteps)) 
                            return false;

                        ++currentProgressStep;
                        // Example: with 5 steps, after the second one the result is 2 * 100 / 5 =
                        // 40. A totalProgressSteps of 0 throws DivideByZeroException.
                        currentPercentage = (uint)((currentProgressStep * 100) / totalProgressSteps);
                    }
                }

                return true;
            }

            return BootloaderCommandsImpl.
                DownloadFirmware(
                    this,
                    SoundfieldBootloaderDevice.ProgramStart,
                    file,
                    cb);
        }

        [PublicAPI] // Interface implementation API
        public uint ReadChecksum()
        {
            return BootloaderCommandsImpl.ReadChecksum(this);
        }

        /// <summary>
        /// Erases the error log.
        /// </summary>
        /// <returns>true if the error log was succesfully erased, false if an error occurred.</returns>
        [PublicAPI, MustUseReturnValue] // Interface implementation API
        public bool EraseErrorLog()
        {
            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                SoundfieldBootloaderDevice.ErrorLogStart,
                SoundfieldBootloaderDevice.ErrorLogEnd);
        }

        /// <summary>
        /// Reads the errors from the device and returns a list of entries.
        /// </summary>
        /// <returns>null if an error occurred; a list with errors otherwise.</returns>
        [NotNull, ItemNotNull, PublicAPI, Pure] // Interface implementation API
        public IList<ErrorLog> ReadErrorLog()
        {
            // Passes false here, while the Saturn read of the same range passes true.
            return BootloaderCommandsImpl.ReadErrorLog(
                this,
                SoundfieldBootloaderDevice.ErrorLogStart,
                SoundfieldBootloaderDevice.ErrorLogEnd,
                false);
        }

        /// <summary>
        /// Reboots the device to the indicated mode.
        /// </summary>
        /// <param name="type">the type of the mode the device should be rebooted to.</param>
        /// <returns>true if the reboot was successfully issued, false otherwise.</returns>
        /// <exception cref="ElrotoDeviceException">a reboot is not possible.</exception>
        [PublicAPI, MustUseReturnValue] // Interface implementation API
        public bool RebootInMode(RebootType type)
        {
            // Any mode other than Bootloader reboots into the software, and the IO handle is not
            // kept open.
            switch (type)
            {
                case RebootType.Bootloader:
                    return BootloaderCommandsImpl.RebootInMode(
                        this,
                        BootloaderCommandsImpl.RebootMode.Bootloader,
                        false);
                case RebootType.Software:
                    return BootloaderCommandsImpl.RebootInMode(
                        this,
                        BootloaderCommandsImpl.RebootMode.Software,
                        false);
                default:
                    return BootloaderCommandsImpl.RebootInMode(
                        this,
                        BootloaderCommandsImpl.RebootMode.Software,
                        false);
            }
        }

        /// <summary>
        /// Reboots the device to the indicated mode.
        /// </summary>
        /// <param name="type">the type of the mode the device should be rebooted to.</param>
        /// <returns>true if the reboot was successfully issued, false otherwise.</returns>
        /// <exception cref="ElrotoDeviceException">a reboot is not possible.</exception>
        [PublicAPI, MustUseReturnValue] // Interface implementation API
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            switch (type)
            {
                case RebootType.Bootloader:
                    return BootloaderCommandsImpl.RebootInMode(this, BootloaderCommandsImpl.RebootMode.Bootloader, bLeaveIOHandleOpened);
                case RebootType.Software:
                    return BootloaderCommandsImpl.RebootInMode(this, BootloaderCommandsImpl.RebootMode.Software, bLeaveIOHandleOpened);
                default:
                    return BootloaderCommandsImpl.RebootInMode(this, BootloaderCommandsImpl.RebootMode.Software, bLeaveIOHandleOpened);
            }
        }
    }
}
