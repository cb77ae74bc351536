/*
 * Presents a Soundfield v1 device running its bootloader, reached over HID, as a set of named
 * flash ranges that can be read, erased and written. Every operation forwards to
 * BootloaderCommandsImpl with one of the fixed address ranges declared at the top of the class.
 * The constructor must succeed in reading both the bootloader version and the protected data
 * record, or it closes the HID device and throws. Firmware can be written from a single image at
 * ProgramStart, or from an .ini task list whose "flashWrite" entries are written one by one with a
 * running progress count.
 */
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class OldSoundfieldBootloaderDevice : BootloaderBaseDevice, IFirmwareClass, IBootloaderBaseClass, IElrotoDevice, IFlashEraserClass, IRebootClass, IErrorLoggerClass
	{
		const uint BootloaderStart = 0x00000;
		const uint BootloaderEnd = 0x0ffff;

		const uint ProgramStart = 0x10000;
		const uint ProgramEnd = 0x69FFFF;

		const uint DebugDataStart = 0x700000;
		const uint DebugDataEnd = 0x75ffff;

		const uint ErrorLogStart = 0x750000;
		const uint ErrorLogEnd = 0x75ffff;

		/// <summary>
		/// The protected range 0x7e0000–0x7fffff is split at ProtectedDataStart2 into two
		/// 0x10000-byte halves, and WriteProtectedData puts the same record at the start of each
		/// half.
		/// </summary>
		const uint ProtectedDataStart = 0x7e0000;
		const uint ProtectedDataStart2 = 0x7f0000;
		const uint ProtectedDataEnd = 0x7fffff;

		const uint DatabaseStart = 0x7c0000;
		const uint DatabaseEnd = 0x7dffff;

        /// <summary>
        /// The list is static, so every instance shares it, and MemoryAreas returns it as is; only
        /// the bootloader entry is marked secure.
        /// </summary>
        private static MemoryArea[] areas = new MemoryArea[]
		{
			new MemoryArea("Bootloader", BootloaderStart, BootloaderEnd, secure : true),
			new MemoryArea("Firmware", ProgramStart, ProgramEnd),
			new MemoryArea("Error Logs", ErrorLogStart, ErrorLogEnd),
			new MemoryArea("Debug Data", DebugDataStart, DebugDataEnd),
			new MemoryArea("Database", DatabaseStart, DatabaseEnd),
			new MemoryArea("Protected Data", ProtectedDataStart, ProtectedDataEnd),
        };

        #region Constructor


        internal OldSoundfieldBootloaderDevice(HidDevice hidDevice) : base(hidDevice)
		{
			// The read timeout stays at 200 only while the version and protected data are read,
			// and the finally block puts it back to 0 whether probing succeeds or throws.
			hidDevice.ReadTimeout = 200;
			try
			{
				this.version = BootloaderCommandsImpl.ReadVersion(this);
                // A version of 0 counts as a failed query, and the HID device is closed before
                // throwing, so no open handle is left behind when construction fails.
                if (this.version == 0)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }
                SoundfieldProtectedData newProtectedData = ReadProtectedData();
                if (newProtectedData == null)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }
                // The device Id is not read separately; it is taken from the protected data record
                // read just above.
                this.id = newProtectedData.InternalIdNumber;
			}
			finally
			{
				hidDevice.ReadTimeout = 0;
			}
		}

        #endregion

        #region IBootloaderBaseClass members

        private uint id;
        public override UInt32 Id
        {
            get { return this.id; }
        }

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.SoundfieldBootloaderV1; }
        }

		public override string TypeDescription
		{
			get { return "Elroto Soundfield v1 Bootloader"; }
		}

        private uint version = 0;
        public override uint Version
        {
            get { return this.version; }
        }

        public override uint Revision
        {
            get { return 0; }
        }
        public override uint MinorRevision
        {
            get { return 0; }
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "Soundfield v1 Bootloader 0x{0:X8}", this.id);
        }

		#endregion

		#region IBootloaderClass members

		public uint ReadVersion()
		{
			return BootloaderCommandsImpl.ReadVersion(this);
		}

		public bool StoreDatabase()
		{
            // The length is inclusive of both ends: 0x7dffff − 0x7c0000 + 1 = 0x20000, so the
            // whole 131072-byte database range is read in one call.
            byte[] rawData = BootloaderCommandsImpl.ReadMemory(this, DatabaseStart, DatabaseEnd - DatabaseStart + 1);
            if (rawData == null) return false;
            try
            {
                // Returns true only after the whole buffer has been written; any exception while
                // opening or writing the file gives false.
                using (FileStream file = File.OpenWrite("database.dump"))
				{
					file.Write(rawData, 0, rawData.Length);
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
				// The dump is written back through the firmware download path, starting at
				// DatabaseStart, so StoreDatabase and LoadDatabase share the same file name and
				// base address.
				return BootloaderCommandsImpl.DownloadFirmware(this, DatabaseStart, file);
			}
			catch
			{
				return false;
			}
		}

        public SoundfieldProtectedData ReadProtectedData()
        {
            // Only the first 48 bytes at ProtectedDataStart are read; the copy at
            // ProtectedDataStart2 is not consulted here.
            byte[] rawData = BootloaderCommandsImpl.ReadMemory(this, ProtectedDataStart, 48);
            if (rawData == null)
            {
                return null;
            }
            return new SoundfieldProtectedData(rawData);
		}

        public bool WriteProtectedData(SoundfieldProtectedData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            byte[] rawData = data.GetBytes();
            // The && chain stops at the first failure, so a failed erase skips both writes, and a
            // failed first write skips the second copy.
            return BootloaderCommandsImpl.EraseFlashBlock(this, ProtectedDataStart, ProtectedDataEnd ) &&
                BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart, rawData) &&
                BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart2, rawData);
		}

        public IEnumerable<MemoryArea> MemoryAreas
        {
            get { return areas; }
        }

        public bool EraseMemoryArea(MemoryArea area)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }
            return BootloaderCommandsImpl.EraseFlashBlock(this, area.StartAddress, area.EndAddress);

        }

        public bool EraseMemoryArea(MemoryAreaType type)
        {
            switch (type)
            {
                case MemoryAreaType.Bootloader:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, BootloaderStart, BootloaderEnd);
                case MemoryAreaType.Firmware:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, ProgramStart, ProgramEnd);
                case MemoryAreaType.Database:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, DatabaseStart, DatabaseEnd);
                case MemoryAreaType.Errorlog:
                    return BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
                // Area types with no case here return false without sending any command to the
                // device.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Counts the "flashWrite" entries in an .ini task list, which is the number of times
        /// DownloadFirmware advances its step counter; a file with any other extension gives 0.
        /// </summary>
        public UInt32 HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file)
        {
            UInt32 progressSteps = 0;
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var line in new IniFileTaskCollection(file))
                {
                    if (line.TypeName == "flashWrite")
                    {
                        progressSteps++;
                    }
                }
            }

            return progressSteps;
        }
        

        public bool CanDownloadFirmware(FileInfo file)
        {

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                // IsValid only becomes true once at least one entry has been checked, so an .ini
                // with no entries is rejected.
                Boolean IsValid = false;
                foreach (var line in new IniFileTaskCollection(file))
                {
                    // Each entry's file is looked up as DirName, the platform directory separator,
                    // then FileName, and the first file that is missing rejects the whole list.
                    if (!File.Exists(line.DirName + Path.DirectorySeparatorChar + line.FileName))
                    {
                        return false;
                    }
                    IsValid = true;
                }
                return IsValid;
            }

            return file.Exists;
        }


        public bool DownloadFirmware(FileInfo file, DownloadProgress cb, ref UInt32 currentPercentage, ref int currentProgressStep, Int32 totalProgressSteps)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var line in new IniFileTaskCollection(file))
                {
                    if (line.TypeName == "flashWrite")
                    {
                        // The current percentage and step are passed by value, so the callee can
                        // report progress within the entry but only this method moves them
                        // forward.
                        if (!BootloaderCommandsImpl.DownloadFirmware(this, line, cb, currentPercentage, currentProgressStep, totalProgressSteps))
                        {
                            return false;
                        }
                        currentProgressStep++;
                        // The percentage uses integer division, truncating toward zero: after step
                        // 1 of 3 it becomes 100 / 3 = 33, and after step 3 of 3 it becomes 100.
                        currentPercentage = (uint)((currentProgressStep * 100) / totalProgressSteps);
                    }
                }
                return true;
            }
            // Any file that is not .ini is treated as a single image and written starting at
            // ProgramStart, with no step counting.
            return BootloaderCommandsImpl.DownloadFirmware(this, ProgramStart, file, cb);
        }

		public uint ReadChecksum()
		{
			return BootloaderCommandsImpl.ReadChecksum(this);
		}

		public bool EraseErrorLog()
		{
			return BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
		}

		public IList<ErrorLog> ReadErrorLog()
		{
			return BootloaderCommandsImpl.ReadErrorLog(this, ErrorLogStart, ErrorLogEnd);
		}

		public bool RebootInMode(RebootType type)
		{
			// ApplicationSdMemory maps to reboot mode 0x02, and every other RebootType falls
			// through to 0x01; this overload always passes false for keeping the I/O handle open.
			switch (type)
			{
				case RebootType.ApplicationSdMemory:
					return BootloaderCommandsImpl.RebootInMode(this, 0x02, false);
				default:
					return BootloaderCommandsImpl.RebootInMode(this, 0x01, false);
			}
		}

		public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
		{
			switch (type)
			{
				case RebootType.ApplicationSdMemory:
					return BootloaderCommandsImpl.RebootInMode(this, 0x02, bLeaveIOHandleOpened);
				default:
					return BootloaderCommandsImpl.RebootInMode(this, 0x01, bLeaveIOHandleOpened);
			}
		}
		#endregion
	}
}
