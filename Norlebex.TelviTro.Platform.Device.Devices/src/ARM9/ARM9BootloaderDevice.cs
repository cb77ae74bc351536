/*
 * Drives a device in bootloader mode over HID. The constructor queries the version, revision and
 * protected-data record. The other methods map firmware download, erase, checksum, log, debug-data
 * and reboot requests onto BootloaderCommandsImpl calls with fixed flash addresses. The private
 * address constants define the memory map that EraseMemoryArea, the areas table and the
 * protected-data read and write all use. Progress text goes to the device through WriteMessage
 * around longer operations. Downloads from .ini files run as flashWrite tasks, which
 * HowMuchStepsForFlashWritingInBootloaderMode counts so callers can pass a total into
 * DownloadFirmware.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Devices.Common;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using System.Globalization;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData;
using ProtoBuf;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class ARM9BootloaderDevice : BootloaderBaseDevice, IDebugDataClass, IFirmwareClass2, IFirmwareClass, IFlashEraserClass, IErrorLoggerClass, IRebootClass
    {
        #region Flash Memory Addresses
        /// <summary>
        /// Each End is the last address of its region, one below the next region's Start. For
        /// example, the bootloader spans 0x0000000 to 0x000FFFF, which is 64 KiB.
        /// </summary>
        private const uint BootloaderStart  = 0x0000000;
        private const uint BootloaderEnd    = 0x000FFFF;
        private const uint ProgramStart     = 0x0010000;
        private const uint ProgramEnd       = 0x019FFFF;
		private const uint RomFsStart       = 0x0200000;
		private const uint RomFsEnd         = 0x069FFFF;
        /// <summary>
        /// WriteProtectedData stores two identical copies, one here and one at ProtectedDataStart2.
        /// Each copy is an 8-byte header (payload length, then CRC) followed by the serialized
        /// payload.
        /// </summary>
        private const uint ProtectedDataStart       = 0x07E0000;
        private const uint ProtectedDataStart2      = 0x07F0000;
        private const uint ProtectedDataEnd         = 0x07FFFFF;
		private const uint DebugDataStart   = 0x0700000;
		private const uint DebugDataEnd     = 0x075FFFF;
		private const uint ErrorLogStart    = 0x0750000;
		private const uint ErrorLogEnd      = 0x075FFFF;
		private const uint DatabaseStart    = 0x07C0000;
		private const uint DatabaseEnd      = 0x07DFFFF;

        #endregion // Flash Memory Addresses

        /// <summary>
        /// Set from the protected area's internal_id, or UInt32.MaxValue when ReadProtectedData
        /// returns null.
        /// </summary>
        private uint id;
        internal ARM9BootloaderDevice(HidDevice hidDevice) : base(hidDevice)
        {
            Packet.ReportID = 0;
            // Queries made while constructing use a 1000 read timeout. The finally block puts it
            // back to 0 whether construction succeeds or throws.
            HidDevice.ReadTimeout = 1000;
            try
            {
                version = ReadVersion();
                // A version of 0 is treated as a failed query. The HID handle is closed before
                // throwing so no open device is left behind.
                if (version == 0)
                {
                    HidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }
                // Revision is queried only from version 2 up and is required there. Minor
                // revision, from version 3 up, is optional and stays 0 if the device returns
                // nothing.
                if (version >= 2)
                {
                    var rev = ReadRevision();
                    if (rev == null)
                    {
                        HidDevice.Close();
                        throw new ElrotoDeviceException("error while querying the device");
                    }
                    revision = rev.Value;
                }
                if (version >= 3)
                {
                    var minorRev = ReadMinorRevision();
                    if (minorRev != null)
                    {
                        minorRevision = minorRev.Value;
                    }
                }
                var pa = ReadProtectedData();
                if (pa != null)
                {
                    this.id = (uint)pa.internal_id;
                }
                else
                {
                    this.id = UInt32.MaxValue;
                }
            }
            finally
            {
                HidDevice.ReadTimeout = 0;
            }
        }

        public override uint Id
        {
            get { return id; }
        }

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.Bootloader; }
        }
        public override string TypeDescription
        {
            get { return "Generic Bootloader"; }
        }
        private uint version;
        public override uint Version
        {
            get { return version; }
        }
        private uint revision;
        public override uint Revision
        {
            get { return revision; }
        }

        private uint minorRevision;
        public override uint MinorRevision
        {
            get { return minorRevision; }
        }

        public override string ToString()
        {
            // The id is printed as eight uppercase hex digits, so id 0x1A2B gives "Generic
            // Bootloader 0x00001A2B".
            return String.Format(CultureInfo.InvariantCulture, "Generic Bootloader 0x{0:X8}", id);
        }

        public uint ReadVersion()
        {
            return BootloaderCommandsImpl.ReadVersion(this);
        }

        public uint? ReadRevision()
        {
            return BootloaderCommandsImpl.ReadRevision(this);
        } 

        public uint? ReadMinorRevision()
        {
            return BootloaderCommandsImpl.ReadMinorRevision(this);
        } 

        public protectedArea.ProtectedArea ReadProtectedData()
        {
            BootloaderCommandsImpl.WriteMessage(this, 0, "Reading...");

            // The header holds two little-endian 32-bit words: payload length, then payload CRC.
            // Bytes 10 00 00 00 in the first word give a length of 16.
            byte[] lenBuffer = BootloaderCommandsImpl.ReadMemory(this, ProtectedDataStart, 8);
            uint length = (uint)(lenBuffer[0] | lenBuffer[1]<<8 | lenBuffer[2]<<16 | lenBuffer[3]<<24);
            uint crc = (uint)(lenBuffer[4] | lenBuffer[5] << 8 | lenBuffer[6] << 16 | lenBuffer[7] << 24);
            // maxLength is (0x7F0000 - 1) - 0x7E0000 = 0xFFFF bytes, so a length such as
            // 0xFFFFFFFF is rejected before any payload read.
            uint maxLength = (ProtectedDataStart2 - 1) - ProtectedDataStart;
            if (length > maxLength)
            {
                BootloaderCommandsImpl.WriteMessage(this, 0, "PA invalid!");
                // On a bad length or CRC, an empty ProtectedArea is returned rather than null.
                // Only the copy at ProtectedDataStart is examined.
                return new protectedArea.ProtectedArea();
            }

            byte[] dataBuffer = BootloaderCommandsImpl.ReadMemory(this, ProtectedDataStart + 8, length);
            if (Norlebex.TelviTro.Platform.Device.Interface.Crc.Calculate(dataBuffer, 0, dataBuffer.Length) != crc)
            {
                BootloaderCommandsImpl.WriteMessage(this, 0, "PA invalid!");
                return new protectedArea.ProtectedArea();
            }

            MemoryStream stream = new MemoryStream(dataBuffer);
            BootloaderCommandsImpl.WriteMessage(this, 0, "Ready.");
            // The CRC-checked payload is decoded as a protobuf-net message.
            return Serializer.Deserialize<protectedArea.ProtectedArea>(stream);
        }

        /// <summary>
        /// Serializes the record, prefixes the little-endian length and CRC header, erases the
        /// whole protected region, then writes the same bytes to both copy addresses. Returns false
        /// if the erase or either write fails.
        /// </summary>
        public bool WriteProtectedData(protectedArea.ProtectedArea data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, data);

            uint length = (uint)stream.Length;
            // GetBuffer can be longer than the data written, so the CRC and the later copy are
            // both limited to stream.Length.
            uint crc = Norlebex.TelviTro.Platform.Device.Interface.Crc.Calculate(stream.GetBuffer(), 0, (int)stream.Length);

            // The header is built byte by byte, lowest byte first, to match ReadProtectedData. A
            // length of 0x0123 becomes 23 01 00 00.
            byte[] memoryStream = new byte[length + 8];
            memoryStream[0] = (byte)length;
            length >>= 8;
            memoryStream[1] = (byte)length;
            length >>= 8;
            memoryStream[2] = (byte)length;
            length >>= 8;
            memoryStream[3] = (byte)length;
            memoryStream[4] = (byte)crc;
            crc >>= 8;
            memoryStream[5] = (byte)crc;
            crc >>= 8;
            memoryStream[6] = (byte)crc;
            crc >>= 8;
            memoryStream[7] = (byte)crc;

            Array.Copy(stream.GetBuffer(), 0, memoryStream, 8, stream.Length);

            BootloaderCommandsImpl.WriteMessage(this, 0, "Erasing...");

            // The erase covers both copies. If it fails, short-circuiting skips both writes, and
            // the second copy is written only after the first succeeds.
            bool result = BootloaderCommandsImpl.EraseFlashBlock(this, ProtectedDataStart, ProtectedDataEnd);

            BootloaderCommandsImpl.WriteMessage(this, 0, "Writing...");
            result = result && BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart, memoryStream) &&
                               BootloaderCommandsImpl.WriteMemory(this, ProtectedDataStart2, memoryStream);

            BootloaderCommandsImpl.WriteMessage(this, 0, "Ready.");
            return result;
        }

        #region IFirmwareClass2
        public IEnumerable<MemoryArea> MemoryAreas
        {
            get { return areas; }
        }

        public bool EraseMemoryArea(MemoryArea area)
        {
            if (area == null)
                throw new ArgumentNullException("area");

            // Erases exactly the area's StartAddress to EndAddress, with no check against the
            // areas table.
            return BootloaderCommandsImpl.EraseFlashBlock(this, area.StartAddress, area.EndAddress);	
        }
        /// <summary>
        /// Maps a memory type to its fixed address range, wrapping the erase in "Erasing..." and
        /// "Ready" device messages.
        /// </summary>
        public bool EraseMemoryArea(MemoryAreaType type)
        {
            bool result = true;
            BootloaderCommandsImpl.WriteMessage(this, 0, "Erasing...");
            switch(type)
            {
                case MemoryAreaType.Bootloader:
                    result = BootloaderCommandsImpl.EraseFlashBlock(this, BootloaderStart, BootloaderEnd);
                    break;
                // Firmware erases only ProgramStart to ProgramEnd; the ROM-FS range after it is
                // left intact.
                case MemoryAreaType.Firmware:
                    result = BootloaderCommandsImpl.EraseFlashBlock(this, ProgramStart, ProgramEnd);
                    break;
                case MemoryAreaType.Database:
                    result = BootloaderCommandsImpl.EraseFlashBlock(this, DatabaseStart, DatabaseEnd);
                    break;
                case MemoryAreaType.ProtectedData:
                    result = BootloaderCommandsImpl.EraseFlashBlock(this, ProtectedDataStart, ProtectedDataEnd);
                    break;
                case MemoryAreaType.EventLogs:
                    result = BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
                    break;
                // Any type not listed erases nothing and returns false, but "Ready" is still sent.
                default:
                    result = false;
                    break;
            }
            BootloaderCommandsImpl.WriteMessage(this, 0, "Ready");
            return result;
        }
        /// <summary>
        /// Entries may overlap: "Firmware &amp; ROM-FS" spans ProgramStart to RomFsEnd and covers
        /// the separate "Firmware" and "ROM-FS" entries. Three log and data ranges use literal
        /// addresses with no named constant.
        /// </summary>
        private static readonly MemoryArea[] areas = { 
            new MemoryArea("Bootloader",     BootloaderStart,  BootloaderEnd,  true),
            new MemoryArea("Firmware & ROM-FS",  ProgramStart,     RomFsEnd,       false),
            new MemoryArea("Firmware",        ProgramStart,     ProgramEnd,       false),
            new MemoryArea("ROM-FS",         RomFsStart,       RomFsEnd,        false),
            new MemoryArea("Error Logs",      ErrorLogStart,    ErrorLogEnd,      false),
            new MemoryArea("RX Type Data",   0x0760000, 0x077FFFF, false),
            new MemoryArea("Monitoring Logs",0x0780000, 0x079FFFF, false),
            new MemoryArea("Usage Logs",     0x07A0000, 0x07BFFFF, false),
            new MemoryArea("Database",       DatabaseStart,    DatabaseEnd,      false),
            new MemoryArea("Protected Data", ProtectedDataStart, ProtectedDataEnd, false)
        };

        /// <summary>
        /// Counts only tasks whose TypeName is "flashWrite", matching the tasks DownloadFirmware
        /// executes. Any non-.ini file yields 0 steps.
        /// </summary>
        public uint HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file)
        {
            uint totalNumberOfSteps = 0;
            if (file == null)
                throw new ArgumentNullException("file");
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                var tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    if (task.TypeName == "flashWrite")
                    {
                        totalNumberOfSteps++;
                    }                   
                }
            }
            return totalNumberOfSteps;
        }

        /// <summary>
        /// For .ini files, every task of any type must name an existing file at DirName plus
        /// separator plus FileName. The first missing file returns false, and an .ini with no tasks
        /// also returns false.
        /// </summary>
        public bool CanDownloadFirmware(FileInfo file)
        {
            if (file == null)
                throw new ArgumentNullException("file");

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                bool result = false;
                var tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    string fileToFlash = task.DirName + Path.DirectorySeparatorChar + task.FileName;
                    if (!File.Exists(fileToFlash))
                        return false;
                    result = true;
                }
                return result;
            }
            else
            {
                return file.Exists;
            }
        }

        /// <summary>
        /// Stops at the first failed flashWrite task and returns false. At that point the ref
        /// counters reflect only the tasks completed so far.
        /// </summary>
        public bool DownloadFirmware(FileInfo file, DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep,
                                        int totalProgressSteps)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                var tasks = new IniFileTaskCollection(file);
                foreach (IniFileTask task in tasks)
                {
                    if (task.TypeName == "flashWrite")
                    {
                        // Progress values go in by value. This method advances the caller's ref
                        // counters itself after each successful task.
                        if (!BootloaderCommandsImpl.DownloadFirmware(this, task, cb, currentPercentage, currentProgressStep, totalProgressSteps))
                        {
                            return false;
                        }
                        currentProgressStep = currentProgressStep + 1;
                        if (totalProgressSteps > 0)
                        {
                            // Integer percentage: step 3 of 4 gives 300 / 4 = 75. With
                            // totalProgressSteps of 0, the percentage is left unchanged to avoid
                            // dividing by zero.
                            currentPercentage = (uint)((currentProgressStep * 100) / totalProgressSteps);
                        }
                    }
                }
                return true;
            }
            else
            {
                // Any non-.ini file is written as one image starting at ProgramStart.
                return BootloaderCommandsImpl.DownloadFirmware(this, ProgramStart, file, cb);
            }
        }

        public uint ReadChecksum()
        {
            return 0;
        }

        public uint ReadChecksum2(uint startAddress, uint count)
        {
            return BootloaderCommandsImpl.ReadChecksum2(this, startAddress, count);
        }

        #endregion // IFirmwareClass2

        #region IErrorLoggerClass
        public bool EraseErrorLog()
        {
            return BootloaderCommandsImpl.EraseFlashBlock(this, ErrorLogStart, ErrorLogEnd);
        }

        public IList<ErrorLog> ReadErrorLog()
        {
            return BootloaderCommandsImpl.ReadErrorLog(this, ErrorLogStart, ErrorLogEnd, true);
        }
        #endregion // IErrorLoggerClass

        #region IDebugDataClass
        public IList<DebugEntry> ReadDebugEntries()
        {
            return BootloaderCommandsImpl.ReadDebugEntries(this, DebugDataStart);
        }

        public bool EraseDebugData()
        {
            return BootloaderCommandsImpl.EraseFlashBlock(this, DebugDataStart, DebugDataEnd);
        }
        #endregion // IDebugDataClass

        #region IRebootClass
        /// <summary>
        /// Debug maps to mode 2; Application and any other value map to mode 1. This overload never
        /// keeps the IO handle open.
        /// </summary>
        public bool RebootInMode(RebootType type)
        {
            switch (type)
            {
                case RebootType.Debug:
                    return BootloaderCommandsImpl.RebootInMode(this, 2, false);
                case RebootType.Application:
                default:
                    return BootloaderCommandsImpl.RebootInMode(this, 1, false);
            }
        }

        /// <summary>
        /// Same mode mapping as the one-argument overload, but the caller decides whether the IO
        /// handle stays open.
        /// </summary>
        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            switch (type)
            {
                case RebootType.Debug:
                    return BootloaderCommandsImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
                case RebootType.Application:
                default:
                    return BootloaderCommandsImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
            }
        }
        #endregion // IRebootClass
    }
}
