/*
 * Drives a Dynamic SmartLink device while it runs its bootloader, over the HID link. During
 * construction it checks that the device answers a bootloader version read and a protected-data
 * read, and it closes the HID handle and throws if either read fails. Standard operations such as
 * reads, writes, reboots, checksums and error logs go through the BootloaderCommandsImpl helpers.
 * The device-type and device-band queries are built here as Escort packets: a request is written
 * and a single reply is read and checked. A fixed flash map sets the addresses used for firmware
 * downloads, journal access and area erases. Bluetooth operations are allowed only when the
 * device-type query returns 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Devices.Common;

namespace Norlebex.TelviTro.Platform.Device.Devices.ARM9
{
    public class DynSLBootloaderDevice : BootloaderBaseDevice, IRebootClass, IFirmwareClass, IFlashEraserClass, IBluetoothDfuClass, IErrorLoggerClass
    {
        /// <summary>
        /// Byte positions inside an Escort report. Both confirm packets carry their 32-bit value at
        /// offset 4, so DeviceType and DeviceBand share that value.
        /// </summary>
        private enum FieldOffset : short
        {
            Command = 2,
            Status = 3,
            DeviceType = 4,
            DeviceBand = 4
        };

        private enum FieldSize : short
        {
            Command = 1,
            Status = 1,
            DeviceType = 4,
            DeviceBand = 4
        };

        /// <summary>
        /// Each request code is paired with the confirm code that the matching reply must carry
        /// before its IsValid check passes.
        /// </summary>
        private const byte GetDeviceTypeCommand = 19;
        private const byte GetDeviceTypeConfirm = 20;
        private const byte GetDeviceBandCommand = 21;
        private const byte GetDeviceBandConfirm = 22;
        private const byte StatusSuccess = 0;

        /// <summary>
        /// A request packet sets only its command byte. The rest of the report is whatever the
        /// Packet base class lays down for the Escort protocol.
        /// </summary>
        private class GetDeviceTypeReq : Packet
        {
            public GetDeviceTypeReq(HidDevice dev)
                : base(dev, ProtocolType.Escort)
            {
                this.Command = GetDeviceTypeCommand;
            }

            public byte Command
            {
                get { return base.GetInt8U((int)FieldOffset.Command); }
                set { base.SetInt8U((int)FieldOffset.Command, value); }
            }
        }

        /// <summary>
        /// Wraps the raw bytes returned by HidDevice.Read. The getters read those bytes at the
        /// FieldOffset positions.
        /// </summary>
        private class GetDeviceTypeCfm : Packet
        {
            public GetDeviceTypeCfm(byte[] data)
                : base(data)
            {
            }

            public byte Command
            {
                get { return base.GetInt8U((int)FieldOffset.Command); }
                set { base.SetInt8U((int)FieldOffset.Command, value); }
            }

            public byte Status
            {
                get { return base.GetInt8U((int)FieldOffset.Status); }
                set { base.SetInt8U((int)FieldOffset.Status, value); }
            }

            public uint DeviceType
            {
                get { return base.GetInt32U((int)FieldOffset.DeviceType); }
                set { base.SetInt32U((int)FieldOffset.DeviceType, value); }
            }

            public override bool IsValid
            {
                get
                {
                    // A reply counts only when the base checks pass, the protocol is Escort, the
                    // command byte is the device-type confirm code, and the status is
                    // StatusSuccess.
                    return base.IsValid &&
                        this.Type == ProtocolType.Escort &&
                        this.Command == GetDeviceTypeConfirm &&
                        this.Status == StatusSuccess;
                }
            }
        }

        private class GetDeviceBandReq : Packet
        {
            public GetDeviceBandReq(HidDevice dev)
                : base(dev, ProtocolType.Escort)
            {
                this.Command = GetDeviceBandCommand;
            }

            public byte Command
            {
                get { return base.GetInt8U((int)FieldOffset.Command); }
                set { base.SetInt8U((int)FieldOffset.Command, value); }
            }
        }

        private class GetDeviceBandCfm : Packet
        {
            public GetDeviceBandCfm(byte[] data)
                : base(data)
            {
            }

            public byte Command
            {
                get { return base.GetInt8U((int)FieldOffset.Command); }
                set { base.SetInt8U((int)FieldOffset.Command, value); }
            }

            public byte Status
            {
                get { return base.GetInt8U((int)FieldOffset.Status); }
                set { base.SetInt8U((int)FieldOffset.Status, value); }
            }

            public uint DeviceBand
            {
                get { return base.GetInt32U((int)FieldOffset.DeviceBand); }
                set { base.SetInt32U((int)FieldOffset.DeviceBand, value); }
            }

            public override bool IsValid
            {
                get
                {
                    // Same checks as the device-type reply, but it expects the device-band confirm
                    // code.
                    return base.IsValid &&
                        this.Type == ProtocolType.Escort &&
                        this.Command == GetDeviceBandConfirm &&
                        this.Status == StatusSuccess;
                }
            }
        }

        /// <summary>
        /// Flash is handled in 256-byte pages. FlashAlignment reports this size, and
        /// EraseFlashBlock steps through memory by it.
        /// </summary>
        private const uint PageSize = 0x100;

        private const uint BootloaderStart = 0x00000;
        private const uint BootloaderEnd = 0x0BDFF;

        private const uint ProtectedDataStart = 0x0BE00;
        private const uint ProtectedDataStart2 = 0x0BF00;
        private const uint ProtectedDataEnd = 0x0BFFF;

        /// <summary>
        /// The firmware area runs from 0x0C000 to 0x7F3FF. A non-INI firmware file is written
        /// starting at ProgramStart.
        /// </summary>
        private const uint ProgramStart = 0x0C000;
        private const uint ProgramEnd = 0x7F3FF;

        /// <summary>
        /// The journal covers 0x7F400 to 0x7F7FF, which is 1 KiB or four pages. ReadErrorLog and
        /// EraseErrorLog both use this range.
        /// </summary>
        private const uint JournalStart = 0x7F400;
        private const uint JournalEnd = 0x7F7FF;

        /// <summary>
        /// The database covers the last 2 KiB of the map, 0x7F800 to 0x7FFFF, which is eight pages.
        /// </summary>
        private const uint DatabaseStart = 0x7F800;
        private const uint DatabaseEnd = 0x7FFFF;

        /// <summary>
        /// Only the firmware, journal and database ranges are listed, so callers that enumerate
        /// MemoryAreas never see the bootloader or protected-data ranges.
        /// </summary>
        private static MemoryArea[] areas = 
        { 
            new MemoryArea("Firmware", ProgramStart, ProgramEnd, false), 
            new MemoryArea("Journal", JournalStart, JournalEnd, false), 
            new MemoryArea("Database", DatabaseStart, DatabaseEnd, false)
        };

        private uint id;
        private uint version;

        internal DynSLBootloaderDevice(HidDevice hidDevice)
            : base(hidDevice)
        {
            // Reduce the timeout to avoid useless waiting during detection phase
            hidDevice.ReadTimeout = 200;
            try
            {
                // First check that the device is supporting the standard bootloader commands
                this.version = BootloaderCommandsImpl.ReadVersion(this);
                // A version of 0 counts as a failed read. The HID handle is closed before
                // throwing, so a device that fails the probe is not left open.
                if (this.version == default(uint))
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }

                DynSLProtectedData protectedData = this.ReadProtectedData();
                if (protectedData == null)
                {
                    hidDevice.Close();
                    throw new ElrotoDeviceException("error while querying the device");
                }
                // Id comes from the protected data read here and is not read again later, so Id
                // and ToString show the value captured at construction.
                this.id = protectedData.InternalIdNumber;
            }
            finally
            {
                hidDevice.ReadTimeout = 0;
            }
        }

        public override uint Id
        {
            get { return this.id; }
        }

        public override ElrotoDeviceType Type
        {
            get { return ElrotoDeviceType.Dynamic; }
        }

        public override string TypeDescription
        {
            get { return "Elroto Dynamic SmartLink Bootloader"; }
        }

        public override uint Version
        {
            get { return this.version; }
        }

        public override uint Revision
        {
            get { return 0x0; }
        }

        public override uint MinorRevision
        {
            get { return 0x0; }
        }

        internal override uint FlashAlignment
        {
            get { return PageSize; }
        }

        public override string ToString()
        {
            // The id is shown as eight hex digits; for example, an id of 255 prints as "DynSL
            // Bootloader 0x000000FF".
            return string.Format(CultureInfo.InvariantCulture, "DynSL Bootloader 0x{0:X8}", this.id);
        }

        public uint ReadVersion()
        {
            return BootloaderCommandsImpl.ReadVersion(this);
        }

        public uint ReadDeviceType()
        {
            // Sends the request and reads one reply. A failed write or a reply that fails IsValid
            // both return 0, so a result of 0 cannot be told apart from a failure.
            GetDeviceTypeReq cmd = new GetDeviceTypeReq(this.HidDevice);
            if (!HidDevice.Write(cmd.GetReportData()))
            {
                return 0;
            }

            GetDeviceTypeCfm cfm = new GetDeviceTypeCfm(HidDevice.Read());
            if (!cfm.IsValid)
            {
                return 0;
            }
            return cfm.DeviceType;
        }

        public uint ReadDeviceBand()
        {
            // Same write-then-read exchange as ReadDeviceType. It returns 0 on a failed write or
            // an invalid reply.
            GetDeviceBandReq cmd = new GetDeviceBandReq(this.HidDevice);
            if (!HidDevice.Write(cmd.GetReportData()))
            {
                return 0;
            }

            GetDeviceBandCfm cfm = new GetDeviceBandCfm(HidDevice.Read());
            if (!cfm.IsValid)
            {
                return 0;
            }
            return cfm.DeviceBand;
        }

        public DynSLProtectedData ReadProtectedData()
        {
            // Reads 0x1A (26) bytes from the start of the protected range. It returns null when
            // the helper returns no data, and the constructor treats that as a failed probe.
            byte[] data = BootloaderCommandsImpl.ReadMemory(this, ProtectedDataStart, 0x1A);
            if (data != null)
            {
                return new DynSLProtectedData(data);
            }
            return null;
        }

        public bool WriteProtectedData(DynSLProtectedData data)
        {
            return false;
        }

        public bool RebootInMode(RebootType type)
        {
            // Application maps to mode 1 and Bootloader to mode 2. Any other value falls back to
            // mode 1.
            switch (type)
            {
                case RebootType.Application:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 1);
                    }
                case RebootType.Bootloader:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 2);
                    }
                default:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 1);
                    }
            }
        }

        public bool RebootInMode(RebootType type, bool bLeaveIOHandleOpened)
        {
            switch (type)
            {
                case RebootType.Application:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
                    }
                case RebootType.Bootloader:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 2, bLeaveIOHandleOpened);
                    }
                default:
                    {
                        return BootloaderCommandsImpl.RebootInMode(this, 1, bLeaveIOHandleOpened);
                    }
            }
        }

        public uint ReadChecksum()
        {
            return BootloaderCommandsImpl.ReadChecksum(this);
        }

        #region Firmware

        public uint HowMuchStepsForFlashWritingInBootloaderMode(FileInfo file)
        {
            // Counts only the INI tasks whose TypeName is "flashWrite", the same tasks
            // DownloadFirmware writes. The result can therefore serve as its totalProgressSteps.
            // Any non-INI file gives 0.
            uint steps = 0;

            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (!file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                return steps;
            }

            IniFileTaskCollection collection = new IniFileTaskCollection(file);
            foreach (IniFileTask task in collection)
            {
                if (task.TypeName == "flashWrite")
                {
                    steps++;
                }
            }
            return steps;
        }

        public bool CanDownloadFirmware(FileInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // An INI file passes only if it lists at least one task and every task's file exists,
            // whatever the task type. An INI file with no tasks gives false.
            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                bool bRes = false;
                IniFileTaskCollection collection = new IniFileTaskCollection(file);
                foreach (IniFileTask task in collection)
                {
                    if (!File.Exists(task.DirName + Path.DirectorySeparatorChar + task.FileName))
                    {
                        return false;
                    }
                    bRes = true;
                }
                return bRes;
            }
            else
            {
                // Any other file only has to exist, because it is written as one image starting at
                // ProgramStart.
                return file.Exists;
            }
        }

        public bool DownloadFirmware(FileInfo file, DownloadProgress cb, ref uint currentPercentage, ref int currentProgressStep, int totalProgressSteps)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (file.Extension.Equals(".ini", StringComparison.OrdinalIgnoreCase))
            {
                IniFileTaskCollection collection = new IniFileTaskCollection(file);
                foreach (IniFileTask task in collection)
                {
                    // Only flashWrite tasks reach the device. Other task types are skipped and do
                    // not move the progress counters.
                    if (task.TypeName == "flashWrite")
                    {
                        // Stops at the first task that fails. Tasks already written stay on the
                        // device, and the ref counters keep the values they had reached.
                        if (!BootloaderCommandsImpl.DownloadFirmware(this, task, cb, currentPercentage, currentProgressStep, totalProgressSteps))
                        {
                            return false;
                        }
                        currentProgressStep = currentProgressStep + 1;
                        // The percentage is recomputed from the step count with integer division.
                        // For example, after step 3 of 4 it is 3 * 100 / 4 = 75.
                        // totalProgressSteps must be nonzero once a flashWrite task is reached.
                        currentPercentage = (uint)(currentProgressStep * 100 / totalProgressSteps);
                    }
                }
                return true;
            }
            // A non-INI file is sent as one image at ProgramStart without the step counters.
            // Progress is reported only through cb.
            return BootloaderCommandsImpl.DownloadFirmware(this, ProgramStart, file, cb);
        }

        #endregion

        #region Journal

        public bool EraseErrorLog()
        {
            // Erases only the journal range and leaves the firmware and database untouched.
            return EraseFlashBlock(JournalStart, JournalEnd);
        }

        public IList<ErrorLog> ReadErrorLog()
        {
            // The whole journal range is passed to the helper, together with the flag true.
            return BootloaderCommandsImpl.ReadErrorLog(this, JournalStart, JournalEnd, true);
        }

        #endregion

        #region Flash

        /// <summary>
        /// The same static array is returned on every call and is shared by all instances.
        /// </summary>
        public IEnumerable<MemoryArea> MemoryAreas
        {
            get { return DynSLBootloaderDevice.areas; }
        }

        public bool EraseMemoryArea(MemoryArea area)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }

            // Uses the area's bounds exactly as given. It does not check them against the
            // MemoryAreas list.
            return EraseFlashBlock(area.StartAddress, area.EndAddress);
        }

        public bool EraseMemoryArea(MemoryAreaType type)
        {
            switch (type)
            {
                case MemoryAreaType.Firmware:
                    {
                        return EraseFlashBlock(ProgramStart, ProgramEnd);
                    }
                case MemoryAreaType.Database:
                    {
                        return EraseFlashBlock(DatabaseStart, DatabaseEnd);
                    }
                case MemoryAreaType.Journal:
                    {
                        return EraseFlashBlock(JournalStart, JournalEnd);
                    }
                default:
                    {
                        // Any area type without a fixed range here returns false without writing
                        // anything.
                        return false;
                    }
            }
        }

        private bool EraseFlashBlock(uint startAddress, uint endAddress)
        {
            // Four 0xFF bytes are written at the first address of each page in the range.
            byte[] data = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

            // The loop runs from start to end inclusive in PageSize steps. For the journal,
            // 0x7F400 to 0x7F7FF, it writes at 0x7F400, 0x7F500, 0x7F600 and 0x7F700. It stops at
            // the first failed write, so earlier pages stay written.
            for (uint i = startAddress; i <= endAddress; i += PageSize)
            {
                if (!BootloaderCommandsImpl.WriteMemory(this, i, data))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Bluetooth
        public uint ReadBTFirmwareVersion()
        {
            // Returns 0 without opening a DFU session when the device-type check says Bluetooth is
            // not available. Because of this, 0 means either "no Bluetooth" or "version
            // unreadable".
            if (!this.SupportBT())
            {
                return default(uint);
            }

            try
            {
                BluetoothDfu dfu = new BluetoothDfu(this.HidDevice);
                return dfu.GetVersion();
            }
            catch
            {
                return default(uint);
            }
        }

        public bool DownloadBTFirmware(FileInfo file, DownloadProgress cb)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            if (!this.SupportBT())
            {
                return false;
            }

            // With no caller callback, the DFU update runs with a null progress delegate.
            // Otherwise each DFU stage is turned into a fixed text message, and the progression
            // value is passed on unchanged.
            DfuDownloadProgress dfuDownloadProgress = cb == null ? null : new DfuDownloadProgress
                (
                    delegate(DfuProgress progress, uint currentProgression)
                    {
                        string message;
                        switch (progress)
                        {
                            case DfuProgress.Connect:
                                {
                                    message = "Connecting Bluetooth";
                                    break;
                                }
                            case DfuProgress.Flashing:
                                {
                                    message = "Updating Bluetooth firmware";
                                    break;
                                }
                            case DfuProgress.Finishing:
                                {
                                    message = "Finishing Bluetooth firmware update";
                                    break;
                                }
                            default:
                                {
                                    message = "Unknown Bluetooth operation";
                                    break;
                                }
                        }
                        cb(message, currentProgression);
                    }
                );

            try
            {
                BluetoothDfu dfu = new BluetoothDfu(HidDevice, dfuDownloadProgress);
                dfu.Update(file);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool SupportBT()
        {
            // Bluetooth counts as supported only when the device-type query returns 0. Because
            // ReadDeviceType also returns 0 after a failed write or an invalid reply, those cases
            // count as supported too.
            return this.ReadDeviceType() == 0;
        }
        #endregion
    }
}
