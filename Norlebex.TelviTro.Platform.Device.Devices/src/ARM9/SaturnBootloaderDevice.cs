#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

using JetBrains.Annotations;

using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using DebugData = Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

#endregion

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    /// <summary>
    /// Bootloader-mode driver for the old Saturn loader, which cannot report its own version, so
    /// the base class keeps it at version 1 with no revisions.
    /// </summary>
    public class SaturnBootloaderDevice : BootloaderBaseDevice, IDebugDataClass, IFirmwareClass, IFlashEraserClass, IRebootClass, IErrorLoggerClass
    {
        private const uint BootloaderStart = 0x000000;
        /// <summary>
        /// Each end address is inclusive, so a 64 KiB area starting at 0 ends at 0xFFFF, and the
        /// program area starts at 0x10000.
        /// </summary>
        private const uint BootloaderEnd = BootloaderStart + 65536 - 1;
        private const uint ProgramStart = BootloaderEnd + 1;
        /// <summary>
        /// The program area is 1638400 bytes (1.5625 MiB) starting at 0x10000, so it ends at
        /// 0x18FFFF, below the ROM-FS start at 0x200000.
        /// </summary>
        private const uint ProgramEnd = ProgramStart + 1638400 - 1;
        private const uint RomFsStart = 0x200000;
        /// <summary>
        /// The ROM-FS is 4849664 bytes starting at 0x200000, so it ends at 0x6AFFFF, just below the
        /// debug data at 0x700000.
        /// </summary>
        private const uint RomFsEnd = RomFsStart + 4849664 - 1;
        private const uint ProtectedDataStart = 0x7E0000;
        /// <summary>
        /// A second copy of the protected data is written 64 KiB after the first, at 0x7F0000,
        /// still inside the erased range that ends at 0x7FFFFF.
        /// </summary>
        private const uint ProtectedDataStart2 = ProtectedDataStart + 65536;
        private const uint ProtectedDataEnd = 0x7FFFFF;
        /// <summary>
        /// The debug data range includes the error log range (0x750000 to 0x75FFFF), so erasing the
        /// debug data erases the error logs as well.
        /// </summary>
        private const uint DebugDataStart = 0x700000;
        private const uint DebugDataEnd = 0x75FFFF;
        private const uint ErrorLogStart = 0x750000;
        private const uint ErrorLogEnd = 0x75FFFF;
        private const uint DatabaseStart = 0x7C0000;
        private const uint DatabaseEnd = 0x7DFFFF;

        /// <summary>
        /// The names are shown to the user for area erasing. Only the bootloader entry passes true
        /// as its fourth argument. "Firmware &amp; ROM-FS" spans the gap between 0x190000 and
        /// 0x1FFFFF too.
        /// </summary>
        [ItemNotNull]
        private static readonly MemoryArea[] areas = new[]
                                                         {
                                                             new MemoryArea(
                                                                 "Bootloader",
                                                                 BootloaderStart,
                                                                 BootloaderEnd,
                                                                 true),
                                                             new MemoryArea(
                                                                 "Firmware & ROM-FS",
                                                                 ProgramStart,
                                                                 RomFsEnd),
                                                             new MemoryArea(
                                                                 "Firmware",
                                                                 ProgramStart,
                                                                 ProgramEnd),
                                                             new MemoryArea(
                                                                 "ROM-FS",
                                                                 RomFsStart,
                                                                 RomFsEnd),
                                                             new MemoryArea(
                                                                 "Error Logs",
                                                                 ErrorLogStart,
                                                                 ErrorLogEnd),
                                                             new MemoryArea(
                                                                 "RX Type Data",
                                                                 0x760000,
                                                                 0x77FFFF),
                                                             new MemoryArea(
                                                                 "Monitoring Logs",
                                                                 0x780000,
                                                                 0x79FFFF),
                                                             new MemoryArea(
                                                                 "Usage Logs",
                                                                 0x7A0000,
                                                                 0x7BFFFF),
                                                             new MemoryArea(
                                                                 "Database",
                                                                 DatabaseStart,
                                                                 DatabaseEnd),
                                                             new MemoryArea(
                                                                 "Protected Data",
                                                                 ProtectedDataStart,
                                                                 ProtectedDataEnd),
                                                         };

        private uint id;
        private uint version;
        private uint revision;
        private uint minorRevision;

        /// <summary>
        /// Reads the version, revisions and protected data up front so that Id and Version are
        /// fixed for the object's lifetime. If the version or the protected data cannot be read,
        /// the HID handle is closed and the constructor throws.
        /// </summary>
        internal SaturnBootloaderDevice([NotNull] HidDevice hidDevice)
            : base(hidDevice)
        {
            // lowering the read timeout while querying the device
            hidDevice.ReadTimeout = 1000; 
            try
            {
                // This is a virtual call made from the constructor, so for
                // SaturnNewBootloaderDevice it runs the override, which queries the device. Only
                // base-class state is ready at that point.
                this.version = this.ReadVersion();
                // A version of 0 is treated as a failed query. The old loader's fixed value of 1
                // never takes this branch.
                if (this.version == 0)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }

                // Revision fields exist only from version 2 and minor revisions only from version
                // 3. With lower versions they stay 0.
                if (this.version >= 2)
                {
                    uint? revisionNumber = this.ReadRevision();

                    // When the device returns no revision, the revision is recorded as 0.
                    this.revision = !revisionNumber.HasValue ? 0 : revisionNumber.Value;
                }

                if (this.version >= 3)
                {
                    uint? minorRev = this.ReadMinorRevision();
                    if (minorRev.HasValue) 
                        this.minorRevision = minorRev.Value;
                }

                var data = this.ReadProtectedData();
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
                // restoring the default read timeout
                hidDevice.ReadTimeout = 0;
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint Id
        {
            get
            {
                return this.id;
            }
        }

        [PublicAPI] // Interface implementation API
        public override ElrotoDeviceType Type
        {
            get
            {
                return ElrotoDeviceType.SaturnBootloader;
            }
        }

        [PublicAPI] // Interface implementation API
        public override string TypeDescription
        {
            get
            {
                return "Old Elroto Saturn Bootloader";
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint Version
        {
            get
            {
                return this.version;
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint Revision
        {
            get
            {
                return this.revision;
            }
        }

        [PublicAPI] // Interface implementation API
        public override uint MinorRevision
        {
            get
            {
                return this.minorRevision;
            }
        }

        [PublicAPI] // Interface implementation API
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Old Saturn Bootloader 0x{0:X8}",
                this.id);
        }

        /// <summary>
        /// Base implementation for the old loader, which has no version command. A version of 1
        /// makes the constructor skip the revision queries.
        /// </summary>
        [PublicAPI, Pure] // Interface implementation API
        public virtual uint ReadVersion()
        {
            return 1;
        }

        [PublicAPI, Pure] // Interface implementation API
        public virtual uint? ReadRevision()
        {
            return 0;
        }

        [PublicAPI, Pure] // Interface implementation API
        public virtual uint? ReadMinorRevision()
        {
            return 0;
        }

        /// <summary>
        /// Reads the first 48 bytes of the protected area. Returns null if the read fails, and the
        /// constructor relies on that null.
        /// </summary>
        [PublicAPI, CanBeNull] // Interface implementation API
        public SaturnProtectedData ReadProtectedData()
        {
            byte[] data = BootloaderCommandsImpl.ReadMemory(
                this,
                ProtectedDataStart,
                48);
            if (null != data)
            {
                return new SaturnProtectedData(data);
            }

            return null;
        }

        /// <summary>
        /// Erases the whole protected range (0x7E0000 to 0x7FFFFF), then writes the same bytes to
        /// both copies. The chain stops at the first step that fails, which can leave both copies
        /// erased.
        /// </summary>
        [PublicAPI] // Interface implementation API
        [MustUseReturnValue] // Interface implementation API
        public bool WriteProtectedData(
            [NotNull] SaturnProtectedData data)
        {
            if (null == data)
            {
                throw new ArgumentNullException("data");
            }

            byte[] blocks = data.GetBytes();

            // The erase has to come first, because flash has to be erased before it can be
            // rewritten.
            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                ProtectedDataStart,
                ProtectedDataEnd)
                   && BootloaderCommandsImpl.WriteMemory(
                       this,
                       ProtectedDataStart,
                       blocks)
                   && BootloaderCommandsImpl.WriteMemory(
                       this,
                       ProtectedDataStart2,
                       blocks);
        }

        [NotNull, ItemNotNull, PublicAPI] // Interface implementation API
        public IEnumerable<MemoryArea> MemoryAreas
        {
            get
            {
                return SaturnBootloaderDevice.areas;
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
        /// Erases the fixed range for a memory area type. Any type not handled here returns false
        /// and leaves the flash untouched.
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
                            SaturnBootloaderDevice.BootloaderStart,
                            SaturnBootloaderDevice.BootloaderEnd);
                case MemoryAreaType.Firmware:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                        SaturnBootloaderDevice.ProgramStart,
                            SaturnBootloaderDevice.ProgramEnd);
                case MemoryAreaType.Database:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SaturnBootloaderDevice.DatabaseStart,
                            SaturnBootloaderDevice.DatabaseEnd);
                case MemoryAreaType.ProtectedData:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SaturnBootloaderDevice.ProtectedDataStart,
                            SaturnBootloaderDevice.ProtectedDataEnd);
                // On this device the Logs type covers only the error log range.
                case MemoryAreaType.Logs:
                    return BootloaderCommandsImpl.
                        EraseFlashBlock(
                        this,
                            SaturnBootloaderDevice.ErrorLogStart,
                            SaturnBootloaderDevice.ErrorLogEnd);
            }

            return false;
        }

        /// <summary>
        /// 	Returns the step number that are necessary to complete the Firmware writing.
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
                        return false; // If one file is missing return failed.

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
                        // Example: with 4 total steps, finishing step 3 gives 3 * 100 / 4 = 75. A
                        // totalProgressSteps of 0 throws DivideByZeroException once a task
                        // succeeds, so it must come from
                        // HowMuchStepsForFlashWritingInBootloaderMode.
                        currentPercentage = (uint)((currentProgressStep * 100) / totalProgressSteps);
                    }
                }

                return true;
            }

            return BootloaderCommandsImpl.DownloadFirmware(
                this,
                SaturnBootloaderDevice.ProgramStart,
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
        [PublicAPI] // Interface implementation API
        [MustUseReturnValue] // Interface implementation API
        public bool EraseErrorLog()
        {
            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                SaturnBootloaderDevice.ErrorLogStart,
                SaturnBootloaderDevice.ErrorLogEnd);
        }

        /// <summary>
        /// Reads the errors from the device and returns a list of entries.
        /// </summary>
        /// <returns>null if an error occurred; a list with errors otherwise.</returns>
        [NotNull, ItemNotNull, PublicAPI, Pure] // Interface implementation API
        public IList<ErrorLog> ReadErrorLog()
        {
            // The final true is what sets this read apart from the Soundfield version, which
            // passes false.
            return BootloaderCommandsImpl.ReadErrorLog(
                this,
                SaturnBootloaderDevice.ErrorLogStart,
                SaturnBootloaderDevice.ErrorLogEnd,
                true);
        }

        /// <summary>
        /// Reads the debug entries from the device and returns a list of entries.
        /// </summary>
        /// <returns>null if an error occurred; a list with debug entries otherwise.</returns>
        [NotNull, ItemNotNull, PublicAPI, Pure] // Interface implementation API
        public IList<DebugData.DebugEntry> ReadDebugEntries()
        {
            return BootloaderCommandsImpl.ReadDebugEntries(
                this,
                SaturnBootloaderDevice.DebugDataStart);
        }

        /// <summary>
        /// Erases the debug data.
        /// </summary>
        /// <returns>true if the debug data was successfully cleared; false otherwise.</returns>
        [PublicAPI] // Interface implementation API
        [MustUseReturnValue] // Interface implementation API
        public bool EraseDebugData()
        {
            // Erases from the debug data start to the error log end, so the error logs in 0x750000
            // to 0x75FFFF are cleared as well.
            return BootloaderCommandsImpl.EraseFlashBlock(
                this,
                SaturnBootloaderDevice.DebugDataStart,
                SaturnBootloaderDevice.ErrorLogEnd);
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
            // Any mode other than Bootloader reboots into the software. This overload always
            // passes false for bLeaveIOHandleOpened.
            switch (type)
            {
                case RebootType.Bootloader:
                    return
                        BootloaderCommandsImpl.
                            RebootInMode(
                            this,
                            BootloaderCommandsImpl.RebootMode.Bootloader,
                            false);
                case RebootType.Software:
                    return
                        BootloaderCommandsImpl.
                            RebootInMode(
                            this,
                            BootloaderCommandsImpl.RebootMode.Software,
                            false);
                default:
                    return
                        BootloaderCommandsImpl.
                            RebootInMode(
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
