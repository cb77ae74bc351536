/*
 * Drives a Uranus unit while it is in its bootloader, reading and writing flash by address through
 * BootloaderCommandsImpl. The constant ranges fix the flash layout, and both the areas table and
 * the erase switch are built from them, so a layout change must touch both. Construction reads the
 * version and then the protected-data block, and throws ElrotoDeviceException if either read
 * fails. Firmware comes either as a raw image written at ProgramStart or as an .ini task list, of
 * which only flashWrite tasks are executed.
 */
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using System.Globalization;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class UranusBootloaderDevice : BootloaderBaseDevice, IFirmwareClass, IBootloaderBaseClass, IElrotoDevice, IFlashEraserClass, IRebootClass, IErrorLoggerClass
    {
        /// <summary>
        /// Shared by every instance and returned as-is by MemoryAreas. Usage Logs has no constants
        /// of its own: it spans ProgramEnd + 1 to DatabaseStart - 1, that is 0x7A0000 to 0x7BFFFF.
        /// Error Logs lies inside the Firmware range. Only the bootloader entry passes true.
        /// </summary>
        private static readonly MemoryArea[] areas =
        {
            new MemoryArea("Bootloader", BootloaderStart, BootloaderEnd, true),
            new MemoryArea("Firmware", ProgramStart, ProgramEnd, false),
            new MemoryArea("Error Logs", ErrorLogStart, ErrorLogEnd, false),
            new MemoryArea("Usage Logs", ProgramEnd + 1, DatabaseStart - 1, false),
            new MemoryArea("Database", DatabaseStart, DatabaseEnd, false),
            new MemoryArea("Protected Data", ProtectedDataStart, ProtectedDataEnd, false)
        };


        /// <summary>
        /// Internal id copied from the protected-data block in the constructor.
        /// </summary>
        private uint id;
        /// <summary>
        /// Version read in the constructor; zero is treated as a failed query.
        /// </summary>
        private uint version;
        private const uint BootloaderStart = 0x00000;
        private const uint BootloaderEnd = 0x0FFFF;
        private const uint ProgramStart = 0x10000;
        private const uint ProgramEnd = 0x79FFFF;
        /// <summary>
        /// Protected data is stored twice, at ProtectedDataStart and ProtectedDataStart2, both
        /// inside the 0x7E0000 to 0x7FFFFF block that is erased as one unit.
        /// </summary>
        private const uint ProtectedDataStart = 0x7E0000; // page 63
        private const uint ProtectedDataStart2 = 0x7F0000; // page 63
        private const uint ProtectedDataEnd = 0x7FFFFF; // page 63
        private const uint ErrorLogStart = 0x750000;
        private const uint ErrorLogEnd = 0x75FFFF;
        /// <summary>
        /// The database block is 0x20000 bytes (0x7C0000 to 0x7DFFFF), the same size StoreDatabase
        /// reads.
        /// </summary>
        private const uint DatabaseStart = 0x7c0000;
        private const uint DatabaseEnd = 0x7dffff;


        internal UranusBootloaderDevice(HidDevice hidDevice) : base(hidDevice)
        {
            // Probing reads use a timeout of 200. The finally block resets it to 0 whether probing
            // succeeds or throws.
            hidDevice.ReadTimeout = 200;

            try
            {
                version = BootloaderCommandsImpl.ReadVersion(this);
                // A zero version counts as a failed query. The handle is closed before throwing,
                // so it is not left open when construction fails.
                if (version == 0)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }

                // Read only after a valid version. A null block also closes the handle and throws.
                var block = this.ReadProtectedData();
                if (block == null)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }
                id = block.InternalIdNumber;
            }
            finally
            {
                hidDevice.ReadTimeout = 0;
            }
        }

        #region IElrotoDevice implementation

        public override uint Id
        {
            get
            {
                return id;
            }
        }

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.UranusBootloader; }
        }

        public override string TypeDescription
        {
            get
            {
                return "Elroto Uranus Bootloader";
            }
        }

        public override uint Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Revision and MinorRevision are always 0 for this device; only Version carries a value.
        /// </summary>
        public override uint Revision
        {
            get
            {
                return 0;
            }
        }

        public override uint MinorRevision
        {
            get
            {
                return 0;
            }
        }

        public override string ToString()
        {
            // Uses the invariant culture and pads the id to eight hex digits, so id 0x1A2B gives
            // "Uranus Bootloader 0x00001A2B".
            return string.Format(CultureInfo.InvariantCulture, "Uranus Bootloader 0x{0:X8}", id);
        }
        #endregion

        #region IBootloaderBaseClass implementation

        /// <summary>
        /// Queries the device again instead of returning the version cached at construction.
        /// </summary>
        public uint ReadVersion()
        {
            return BootloaderCommandsImpl.ReadVersion(this);
        }

        public bool StoreDatabase()
        {
            // Reads 128 * 1024 = 0x20000 bytes from DatabaseStart, which is exactly the Database
            // range, and returns false if the read yields null.
            byte[] data = BootloaderCommandsImpl.ReadMemory(this, 0x7c0000, 128 * 1024);
            if (data == null)
            {
                return false;
            }
            try
            {
                // The dump goes to database.dump, relative to the current working directory. Any
                // I/O exception becomes false.
                using (FileStream database = File.OpenWrite("database.dump"))
                {
                    database.Write(data, 0, data.Length);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool LoadDatabase()
        {
            try
            {
                FileInfo file = new FileInfo("database.dump");
                if (!file.Exists)
                {
                    return false;
                }
                // Writes the dump back at the database address through the firmware download path,
                // with no progress callback. A missing file or any exception gives false.
                return BootloaderCommandsImpl.DownloadFirmware(this, 0x7c0000, file, null);
            }
            catch
            {
                return false;
            }
        }

        public UranusProtectedData ReadProtectedData()
        {
            // Reads only the first 48 bytes of the primary copy at ProtectedDataStart; the second
            // copy is not consulted.
            byte[] data = BootloaderCommandsImpl.ReadMemory(this, ProtectedDataStart, 48);
            if (data != null)
            {
                return new UranusProtectedData(data);
            }
            return null;
        }

        public bool WriteProtectedData(UranusProtectedData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The protected block is erased as one unit, then the same bytes are written to both
            // copies. The && chain stops at the first failing step, so a failed second write
            // leaves only the primary copy written.
            byte[] bytes = data.GetBytes();
            // must erase first
            return BootloaderCommandsImpl.EraseFlashBlock(this, ProtectedDataStart, ProtectedDataEnd) &&
                BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart, bytes) &&
                BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart2, bytes);
        }
        #endregion

        #region IFlashEraserClass implementation


        public IEnumerable<MemoryArea> MemoryAreas
        {
            get
            {
                // Returns the shared static array itself, not a copy.
                return areas;
            }
        }

        public bool EraseMemoryArea(MemoryArea area)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }
            // Erases whatever range the given area holds, which need not match any entry in
            // MemoryAreas.
            return BootloaderCommandsImpl.EraseFlashBlock(this, area.StartAddress, area.EndAddress);
        }

        public bool EraseMemoryArea(MemoryAreaType type)
        {
            // Covers five types. The usage-log range has no case here, and any unlisted type
            // returns false without contacting the device.
            switch (type)
            {
                case MemoryAreaType.Bootloader:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, BootloaderStart, BootloaderEnd);
                case MemoryAreaType.Firmware:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, ProgramStart, ProgramEnd);
                case MemoryAreaType.Database:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, DatabaseStart, DatabaseEnd);
                case MemoryAreaType.ProtectedData:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, ProtectedDataStart, ProtectedDataEnd);
                case MemoryAreaType.ErrorLogArea:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
                default:
                    return false;
            }
        }
        #endregion

        #region IFirmwareClass implementation

        public uint HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file)
        {
            // Counts the flashWrite tasks in an .ini file, the same tasks for which
            // DownloadFirmware advances the step counter. Any other file counts as 0 steps.
            uint totalSteps = 0;

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {// presumably an .ini file
                IniFileTaskCollection tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    if (task.TypeName != "flashWrite")
                    {
                        continue;
                    }
                    totalSteps++;
                }
            }
            return totalSteps;
        }

        public bool CanDownloadFirmware(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {// presumably an .ini file
                bool tasksfound = false;
                IniFileTaskCollection tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    // Every task's file is checked, not only flashWrite ones, using the path
                    // DirName + separator + FileName.
                    string filename = task.DirName + System.IO.Path.DirectorySeparatorChar + task.FileName;
                    if (!System.IO.File.Exists(filename))
                    {
                        return false;
                    }
                    tasksfound = true;
                }
                // An .ini file with no tasks gives false.
                return tasksfound;
            }
            // A file with any other extension only needs to exist.
            return file.Exists;
        }

        public bool DownloadFirmware(FileInfo file, DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep, int totalProgressSteps)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {// presumably an .ini file

                IniFileTaskCollection tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    if (task.TypeName != "flashWrite")
                    {
                        continue;
                    }

                    // Stops at the first failing task, leaving the ref counters at the last
                    // completed step.
                    if (!BootloaderCommandsImpl.DownloadFirmware(this, task, cb, currentPercentage, currentProgressStep, totalProgressSteps))
                    {
                        return false;
                    }
                    currentProgressStep++;
                    // Example: after the third of four steps, 3 * 100 / 4 = 75. totalProgressSteps
                    // must be non-zero whenever a flashWrite task exists, because integer division
                    // by zero throws.
                    currentPercentage = (uint)(currentProgressStep * 100 / totalProgressSteps);
                }
                return true;
            }
            // A non-.ini file is written as one raw image at ProgramStart, and the ref progress
            // counters are left unchanged.
            return BootloaderCommandsImpl.DownloadFirmware(this, ProgramStart, file, cb);
        }

        public uint ReadChecksum()
        {
            return BootloaderCommandsImpl.ReadChecksum(this);
        }
        #endregion

        #region IErrorLoggerClass Members

        public bool EraseErrorLog()
        {
            return BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
        }

        public IList<ErrorLog> ReadErrorLog()
        {
            // Reads the whole error-log range, 0x750000 to 0x75FFFF.
            return BootloaderCommandsImpl.ReadErrorLog(this, ErrorLogStart, ErrorLogEnd, false);
        }

        #endregion

        #region IRebootClass implementation

        public bool RebootInMode(RebootType type)
        {
            // Sends mode 2 for Bootloader, and mode 1 for Program and any other value.
            switch (type)
            {
                case RebootType.Bootloader:
                    return BootloaderCommandsImpl.RebootInMode(this, 2u, false);
                case RebootType.Program:
                    return BootloaderCommandsImpl.RebootInMode(this, 1u, false);
                default:
                    return BootloaderCommandsImpl.RebootInMode(this, 1u, false);
            }
        }

        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            // Same mapping as above, passing bLeaveIOHandleOpened through. No reboot flag is set
            // here.
            switch (type)
            {
                case RebootType.Bootloader:
                    return BootloaderCommandsImpl.RebootInMode(this, 2u, bLeaveIOHandleOpened);
                case RebootType.Program:
                    return BootloaderCommandsImpl.RebootInMode(this, 1u, bLeaveIOHandleOpened);
                default:
                    return BootloaderCommandsImpl.RebootInMode(this, 1u, bLeaveIOHandleOpened);
            }
        }

        #endregion
    }
}
