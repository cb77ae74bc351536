/*
 * Static helpers that drive a USB HID bootloader through request and confirmation packets on the
 * device's shared HidDevice handle. Most commands build a Req packet, write its report, read one
 * report back and wrap it in a Cfm whose IsValid decides the result. The dev.Version value selects
 * the transfer scheme. Version 1 streams raw reports after one request, version 2 sends a request
 * per report, version 3 puts the data inside an extended request, and version 4 fills a
 * device-side buffer and commits it with a CRC. Firmware download erases the target range, writes
 * through the matching writer, reports progress through a DownloadProgress callback and sends
 * status lines through WriteMessage. ReadErrorLog and ReadDebugEntries are built on ReadMemory and
 * parse its raw bytes into records.
 */
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Classes;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types;
using DebugData = Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Norlebex.TelviTro.Platform.Device.Devices.Common
{
    /// <summary>
    /// Implements all commands specified in <type cref="BootloaderBaseDevice">BootloaderBaseDevice</type> and <type cref="IBootloaderCommands">IBootloaderCommands</type>.
    /// Those object all derive from them and thus shield the client from knowing things about the specific generation version
    /// </summary>
    internal static class BootloaderCommandsImpl
    {
        /// <summary>
        /// Modes for RebootInMode: 1 starts the application, 2 stays in the bootloader.
        /// </summary>
        internal static class RebootMode
        {
            /// <summary>
            /// Values for the mode argument of RebootInMode. They reach the device only when
            /// dev.Version is above 2; older versions get a plain RebootReq that carries no mode.
            /// </summary>
            internal const uint Software = 1;
            internal const uint Bootloader = 2;
        }

        /// <summary>
        /// Reads the version of the Bootloader
        /// </summary>
        /// <param name="dev">the object</param>
        /// <returns>A 32 bit version number where upper 16 bits are major and lower 16 bits are minor version, or 0 in case of failure</returns>
        public static uint ReadVersion(BootloaderBaseDevice dev)
        {
            // A failed write and an invalid confirmation both give 0, so a caller cannot tell them
            // apart. Following the packing in the summary, 0x00030005 reads as major 3, minor 5.
            VersionReq packet = new VersionReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return 0;

            // The answer is read right after the request. The confirmation's IsValid decides
            // whether its Version field is used at all.
            VersionCfm answer = new VersionCfm(dev.HidDevice.Read());

            return answer.IsValid ? answer.Version : 0u;
        }

        /// <summary>
        /// Reads the HW revision of the Bootloader
        /// </summary>
        /// <param name="dev">the object</param>
        /// <returns>A revision number or null in case of failure</returns>
        public static uint? ReadRevision(BootloaderBaseDevice dev)
        {
            // A nullable result lets a real revision of 0 be told apart from a failure, unlike
            // ReadVersion, which uses 0 as its failure value.
            RevisionReq packet = new RevisionReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return null;

            RevisionCfm answer = new RevisionCfm(dev.HidDevice.Read());

            return answer.IsValid ? answer.Revision : (uint?)null;
        }

        /// <summary>
        /// Reads the HW minor revision of the Bootloader
        /// </summary>
        /// <param name="dev">the object</param>
        /// <returns>A revision number or null in case of failure</returns>
        public static uint? ReadMinorRevision(BootloaderBaseDevice dev)
        {
            // The request, read and validation follow the same pattern as ReadRevision, with null
            // on any failure.
            MinorRevisionReq packet = new MinorRevisionReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return null;

            MinorRevisionCfm answer = new MinorRevisionCfm(dev.HidDevice.Read());

            return answer.IsValid ? answer.MinorRevision : (uint?)null;
        }

        /// <summary>
        /// Writes a message to the bootloader. Needs protocol v2 otherwise messages are ignored
        /// </summary>
        /// <param name="dev">the object</param>
        /// <param name="line">the line to write on, each line has a keytag:
        /// line 0: message
        /// line 1: used for module arrange phase in F2/DMM
        /// line 2: progress
        /// line 3: application version
        /// </param>
        /// <param name="msg">the message, maximimum length of 16 characters (more are truncated)</param>
        public static bool WriteMessage(BootloaderBaseDevice dev, uint line, string msg)
        {
            // For dev.Version 1 to 3 nothing is sent and success is reported. This lets
            // DownloadFirmware call WriteMessage on every version without checking, and it ignores
            // the result in any case.
            if (dev.Version < 4)
                return true;

            // The line number and text go into one WriteMessageReq, and a single confirmation
            // decides the result.
            WriteMessageReq packet = new WriteMessageReq(dev.HidDevice, line, msg);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return false;

            WriteMessageCfm answer = new WriteMessageCfm(dev.HidDevice.Read());

            return answer.IsValid;
        }

        /// <summary>
        /// Reboots the device out of Bootloader into the Application (or the other Bootloader if no Application is available)
        /// </summary>
        /// <param name="dev">the object</param>
        public static bool Reboot(BootloaderBaseDevice dev)
        {
            // No confirmation is read, because the device leaves the bootloader after this
            // request. True only means the request was written, not that the reboot happened.
            RebootReq packet = new RebootReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return false;

            // close the handle so a WinProgOpen can reopen it quickly
            dev.HidDevice.Close();

            return true;
        }

        /// <summary>
        /// Reboots the device into the specified mode
        /// </summary>
        /// <param name="dev">the object</param>
        /// <param name="mode">the new mode</param>
        /// <param name="bLeaveIOHandleOpened">whether to leave the IO handle opened (e.g. for WinProg2 -p) or close it</param>
        public static bool RebootInMode(BootloaderBaseDevice dev, uint mode, bool bLeaveIOHandleOpened = false)
        {
            Packet packet;
            // Versions above 2 send RebootPrmReq with the mode. Versions 1 and 2 fall back to
            // RebootReq, so the mode is dropped and the device reboots as in Reboot.
            if (dev.Version > 2)
                packet = new RebootPrmReq(dev.HidDevice, mode);
            else
                packet = new RebootReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return false;

            // With bLeaveIOHandleOpened set, the handle stays usable for the caller. Otherwise it
            // is closed just as in Reboot, so it must be opened again before the next command.
            if (!bLeaveIOHandleOpened)
            {
                // close the handle so a WinProgOpen can reopen it quickly
                dev.HidDevice.Close();
            }

            return true;
        }

        /// <summary>
        /// Reads the Checksum over the flash block covering the application download area. 
        /// </summary>
        /// <remarks>All codes in flash which are executable are included in a checksum, all others only with their address. Untouched flash is 0xfb.</remarks>
        public static uint ReadChecksum(BootloaderBaseDevice dev)
        {
            // 0 doubles as the failure value, so a true checksum of 0 cannot be told apart from a
            // failed exchange.
            ReadChecksumReq packet = new ReadChecksumReq(dev.HidDevice);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return 0;

            ReadChecksumCfm answer = new ReadChecksumCfm(dev.HidDevice.Read());

            return answer.IsValid ? answer.Checksum : 0u;
        }

        /// <summary>
        /// Read Checksum over a specified flash range, parameters have to be flash block aligned (size is so far fixed to 1K)
        /// </summary>
        public static uint ReadChecksum2(BootloaderBaseDevice dev, uint startAddress, uint count)
        {
            // The start and count go to the device unchanged. The block alignment the summary asks
            // for is not checked here.
            ReadChecksum2Req packet = new ReadChecksum2Req(dev.HidDevice, startAddress, count);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return 0;

            ReadChecksum2Cfm answer = new ReadChecksum2Cfm(dev.HidDevice.Read());

            return answer.IsValid ? answer.Checksum : 0u;
        }

        #region Memory access

        /// <summary>
        /// Downloads a firmware (and erases the flash first)
        /// </summary>
        /// <param name="task">an instance of an IniFileTask for a HexFile/Flash Download</param>
        public static bool DownloadFirmware(BootloaderBaseDevice dev, IniFileTask task, DownloadProgress cb, uint currentPercentage, int currentProgressStep, int totalProgressSteps)
        {
            // The file path is the task's directory joined with its file name, and task.Offset
            // becomes the flash start address for both erase and write.
            FileInfo file = new FileInfo(Path.Combine(task.DirName, task.FileName));
            uint startAddress = task.Offset;

            if (cb != null)
            {
                // The callback is invoked before erasing with the caller's currentPercentage, so
                // the percentage does not move during the erase.
                cb(string.Format(CultureInfo.InvariantCulture, "Erasing {0}", task.TaskName), currentPercentage);
            }

            WriteMessage(dev, 0, "Erasing...");
            // The erased range runs from the start address to start plus file length. For example,
            // offset 0x8000 and a 5000-byte file give end 0x9388. If the file is missing or the
            // erase fails, nothing is written; by then the device has already been sent
            // "Erasing...".
            if (file == null || !file.Exists || !EraseFlashBlock(dev, startAddress, startAddress + (uint)file.Length))
                return false;
            WriteMessage(dev, 0, "Uploading...");

            bool bret;
            // Each writer gets a fresh stream from file.OpenRead and disposes it through its own
            // using block. Any version other than 1 to 4 yields false, yet "Ready." is still sent
            // below.
            switch (dev.Version)
            {
                default:
                    bret = false;
                    break;
                case 1:
                    bret = WriteFirmwareV1(dev, startAddress, file.OpenRead(), cb, task.TaskName, currentPercentage, currentProgressStep, totalProgressSteps);
                    break;
                case 2:
                    bret = WriteFirmwareV2(dev, startAddress, file.OpenRead(), cb, task.TaskName, currentPercentage, currentProgressStep, totalProgressSteps);
                    break;
                case 3:
                    bret = WriteFirmwareV3(dev, startAddress, file.OpenRead(), cb, task.TaskName, currentPercentage, currentProgressStep, totalProgressSteps);
                    break;
                case 4:
                    bret = WriteFirmwareV4(dev, startAddress, file.OpenRead(), cb, task.TaskName, currentPercentage, currentProgressStep, totalProgressSteps);
                    break;
            }
            WriteMessage(dev, 0, "Ready.");
            return bret;
        }

        /// <summary>
        /// downloads a file to uC's flash. It does not erase, the client has to take care that the area is erased before using EraseFlashBlock()
        /// </summary>
        /// <param name="dev">the object</param>
        public static bool DownloadFirmware(BootloaderBaseDevice dev, uint startAddress, FileInfo file, DownloadProgress cb = null)
        {
            // This overload also erases the range first, exactly as the task overload does, before
            // choosing the writer by version.
            if (cb != null)
            {
                cb("Erasing firmware", 0);
            }
            WriteMessage(dev, 0, "Erasing...");
            if (file == null || !file.Exists || !EraseFlashBlock(dev, startAddress, startAddress + (uint)file.Length))
                return false;
            WriteMessage(dev, 0, "Uploading...");

            bool bret;
            switch (dev.Version)
            {
                default:
                    bret = false;
                    break;
                case 1:
                    // With no task name, the writers label progress "firmware". A start of 0 and
                    // totalProgressSteps of 1 make this one download span the whole 0 to 100
                    // range.
                    bret = WriteFirmwareV1(dev, startAddress, file.OpenRead(), cb, null, 0, 1, 1);
                    break;
                case 2:
                    bret = WriteFirmwareV2(dev, startAddress, file.OpenRead(), cb, null, 0, 1, 1);
                    break;
                case 3:
                    bret = WriteFirmwareV3(dev, startAddress, file.OpenRead(), cb, null, 0, 1, 1);
                    break;
                case 4:
                    bret = WriteFirmwareV4(dev, startAddress, file.OpenRead(), cb, null, 0, 1, 1);
                    break;
            }
            WriteMessage(dev, 0, "Ready.");
            return bret;
        }

        /// <summary>
        /// Version 1 protocol: one WriteMemoryReq announces the address and full length, all data
        /// follows as plain output reports, and a single confirmation is read only after the last
        /// report. A failure partway through is only seen at the end, or when a report write fails.
        /// </summary>
        private static bool WriteFirmwareV1(BootloaderBaseDevice dev, uint startAddress, Stream stream, DownloadProgress cb, string addInfo, uint currentPercentage, int currentProgressStep, int totalProgressSteps)
        {
            using (stream)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Uploading {0}", addInfo != null && addInfo.Length > 0 ? addInfo : "firmware");
                int count = (int)stream.Length;
                uint percentSection = 0;
                uint actSize = 0;
                uint totalProgress = 0;

                if (totalProgressSteps > 0)
                {
                    // Each progress step gets an equal integer share of 100. For example, 3 steps
                    // give 33 per step, and more than 100 steps give 0.
                    percentSection = 100u / (uint)totalProgressSteps;
                }
                else
                {
                    percentSection = 0;
                }

                WriteMemoryReq writeRequest = new WriteMemoryReq(dev.HidDevice, startAddress, (uint)count);

                if (!dev.HidDevice.Write(writeRequest.GetReportData()))
                    return false;

                byte[] data = new byte[dev.HidDevice.Capabilities.OutputReportByteLength];
                data[0] = 0;
                while (actSize < count)
                {
                    if (cb != null)
                    {
                        // Progress is the fraction sent so far, scaled to this step's share. For
                        // example, 512 of 2048 bytes gives 25, and 33 × 25 / 100 gives 8 (integer
                        // division), which is added to currentPercentage.
                        totalProgress = (uint)(((float)actSize / (float)count) * 100);
                        totalProgress = percentSection * totalProgress / 100;
                        cb(msg, currentPercentage + (uint)totalProgress);
                    }
                    // Byte 0 of each report stays the report ID 0, so a report carries its length
                    // minus one data bytes. With 65-byte reports, a 150-byte file goes out as 64,
                    // 64 and 22 bytes.
                    int spaceThisTime = data.Length - 1;
                    if (spaceThisTime > (count - actSize))
                        spaceThisTime = (int)(count - actSize);

                    stream.Read(data, 1, spaceThisTime);

                    if (!dev.HidDevice.Write(data))
                        return false;

                    actSize += (uint)spaceThisTime;
                }
                if (cb != null)
                {
                    totalProgress = (uint)(((float)actSize / (float)count) * 100);
                    totalProgress = percentSection * totalProgress / 100;
                    cb(string.Format(CultureInfo.InvariantCulture, "{0} upload complete", addInfo != null && addInfo.Length > 0 ? addInfo : "Firmware"), currentPercentage + (uint)totalProgress);
                }
                // The one confirmation covers the whole transfer announced by the initial request.
                WriteMemoryCfm writeAnswer = new WriteMemoryCfm(dev.HidDevice.Read());

                return writeAnswer.IsValid;
            }
        }

        /// <summary>
        /// Version 2 protocol: each chunk gets its own WriteMemoryReq with that chunk's address and
        /// size, followed by a data report and a confirmation. Every chunk is acknowledged before
        /// the next one is sent.
        /// </summary>
        private static bool WriteFirmwareV2(BootloaderBaseDevice dev, uint startAddress, Stream stream, DownloadProgress cb, string addInfo, uint currentPercentage, int currentProgressStep, int totalProgressSteps)
        {
            using (stream)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Uploading {0}", addInfo != null && addInfo.Length > 0 ? addInfo : "firmware");
                byte[] data = new byte[dev.HidDevice.Capabilities.OutputReportByteLength];
                data[0] = 0;

                // One request object is reused. Its StartAddress and Count are overwritten per
                // chunk, so the zeros given here are never sent.
                WriteMemoryReq packet = new WriteMemoryReq(dev.HidDevice, 0, 0);

                int count = (int)stream.Length;
                uint remaining = (uint)count;
                uint percentSection = 0;
                uint actSize = 0;
                uint totalProgress = 0;

                if (totalProgressSteps > 0)
                {
                    percentSection = 100u / (uint)totalProgressSteps;
                }
                else
                {
                    percentSection = 0;
                }

                while (remaining > 0)
                {
                    if (cb != null)
                    {
                        totalProgress = (uint)(((float)actSize / (float)count) * 100);
                        totalProgress = percentSection * totalProgress / 100;
                        cb(msg, currentPercentage + (uint)totalProgress);
                    }
                    // A chunk is the output report length minus the report ID byte, and it is
                    // capped at the bytes still remaining.
                    uint spaceThisTime = (uint)(data.Length - 1);
                    if (spaceThisTime > remaining)
                        spaceThisTime = remaining;

                    packet.StartAddress = startAddress;
                    packet.Count = spaceThisTime;

                    // The header must go out before its data report, because the data report
                    // itself carries no address or length.
                    if (!dev.HidDevice.Write(packet.GetReportData()))
                        return false;

                    stream.Read(data, 1, (int)spaceThisTime);
                    if (!dev.HidDevice.Write(data))
                        return false;

                    actSize += spaceThisTime;
                    startAddress += spaceThisTime;
                    remaining -= spaceThisTime;

                    // If the device rejects a chunk, the method stops there. Chunks already
                    // confirmed stay written.
                    WriteMemoryCfm writeAnswer = new WriteMemoryCfm(dev.HidDevice.Read());

                    if (!writeAnswer.IsValid)
                        return false;
                }

                if (cb != null)
                {
                    totalProgress = (uint)(((float)actSize / (float)count) * 100);
                    totalProgress = percentSection * totalProgress / 100;
                    cb(string.Format(CultureInfo.InvariantCulture, "{0} upload complete", addInfo != null && addInfo.Length > 0 ? addInfo : "Firmware"), currentPercentage + (uint)totalProgress);
                }

                return true;
            }
        }

        /// <summary>
        /// Version 3 protocol: address, count and data travel together in one WriteMemoryExtReq
        /// report per chunk, followed by one confirmation per chunk.
        /// </summary>
        private static bool WriteFirmwareV3(BootloaderBaseDevice dev, uint startAddress, Stream stream, DownloadProgress cb, string addInfo, uint currentPercentage, int currentProgressStep, int totalProgressSteps)
        {
            using (stream)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Uploading {0}", addInfo != null && addInfo.Length > 0 ? addInfo : "firmware");

                // Data starts after the request code and the packet's DataOffset header bytes.
                uint payloadStart = WriteMemoryExtReq.DataOffset + 1; // +1 for the request code at the beginning of the buffer
                // The room left in the report is rounded down to a multiple of FlashAlignment by
                // masking. For example, 64 − 10 = 54 with an alignment of 8 gives 54 & ~7 = 48.
                // All chunks except possibly the last are therefore aligned.
                uint maxPayload = (dev.HidDevice.Capabilities.OutputReportByteLength - payloadStart) & ~(dev.FlashAlignment - 1);

                WriteMemoryExtReq packet = new WriteMemoryExtReq(dev.HidDevice, 0, 0);

                int count = (int)stream.Length;
                uint remaining = (uint)count;
                uint percentSection = 0;
                uint actSize = 0;
                uint totalProgress = 0;

                if (totalProgressSteps > 0)
                {
                    percentSection = 100u / (uint)totalProgressSteps;
                }
                else
                {
                    percentSection = 0;
                }

                while (remaining > 0)
                {
                    if (cb != null)
                    {
                        totalProgress = (uint)(((float)actSize / (float)count) * 100);
                        totalProgress = percentSection * totalProgress / 100;
                        cb(msg, currentPercentage + (uint)totalProgress);
                    }
                    uint spaceThisTime = maxPayload;
                    if (spaceThisTime > remaining)
                        spaceThisTime = remaining;

                    packet.StartAddress = startAddress;
                    packet.Count = spaceThisTime;

                    // StartAddress and Count are set first, then the chunk is read from the stream
                    // into the report returned by GetReportData at payloadStart. That same report
                    // is then written.
                    stream.Read(packet.GetReportData(), (int)payloadStart, (int)spaceThisTime);

                    if (!dev.HidDevice.Write(packet.GetReportData()))
                        return false;

                    actSize += spaceThisTime;
                    startAddress += spaceThisTime;
                    remaining -= spaceThisTime;

                    // Each chunk's confirmation is awaited before the next chunk. An invalid one
                    // aborts with earlier chunks already written.
                    WriteMemoryExtCfm writeAnswer = new WriteMemoryExtCfm(dev.HidDevice.Read());

                    if (!writeAnswer.IsValid)
                        return false;
                }

                if (cb != null)
                {
                    totalProgress = (uint)(((float)actSize / (float)count) * 100);
                    totalProgress = percentSection * totalProgress / 100;
                    cb(string.Format(CultureInfo.InvariantCulture, "{0} upload complete", addInfo != null && addInfo.Length > 0 ? addInfo : "Firmware"), currentPercentage + (uint)totalProgress);
                }

                return true;

            }
        }

        /// <summary>
        /// Version 4 protocol: ResetWriteBufferReq sets the target address and reports the device
        /// buffer size. FillWriteBufferReq reports then fill that buffer, and CommitWriteBufferReq
        /// with a CRC of the block flushes it. After every commit a new reset moves to the next
        /// address.
        /// </summary>
        private static bool WriteFirmwareV4(BootloaderBaseDevice dev, uint startAddress, Stream stream, DownloadProgress cb, string addInfo, uint currentPercentage, int currentProgressStep, int totalProgressSteps)
        {
            using (stream)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Uploading {0}", addInfo != null && addInfo.Length > 0 ? addInfo : "firmware");

                // Reset write buffer
                ResetWriteBufferReq resetb = new ResetWriteBufferReq(dev.HidDevice, startAddress);

                if (!dev.HidDevice.Write(resetb.GetReportData()))
                    return false;

                ResetWriteBufferCfm resetbans = new ResetWriteBufferCfm(dev.HidDevice.Read());

                if (!resetbans.IsValid)
                    return false;

                // The block size is whatever the device reports. Every block of the upload is
                // limited by it.
                uint bufferSize = resetbans.BufferSize;

                // Only Size changes per fill. The target address goes solely into
                // ResetWriteBufferReq.
                FillWriteBufferReq fillb = new FillWriteBufferReq(dev.HidDevice, 0);

                uint payloadStart = FillWriteBufferReq.DataOffset + 1; // +1 for the request code at the beginning of the buffer
                // This is the same aligned payload rule as in version 3, based on
                // FillWriteBufferReq.DataOffset.
                uint maxPayload = (dev.HidDevice.Capabilities.OutputReportByteLength - payloadStart) & ~(dev.FlashAlignment - 1);

                /* total counts */
                int count = (int)stream.Length;
                uint total = (uint)count;

                uint percentSection = 0;
                uint actSize = 0;
                uint totalProgress = 0;

                if (totalProgressSteps > 0)
                {
                    percentSection = 100u / (uint)totalProgressSteps;
                }
                else
                {
                    percentSection = 0;
                }

                /* blockcounts */
                uint filled = 0;
                uint spaceThisTime = 0;

                byte[] payload = new byte[bufferSize];

                while (total > 0)
                {
                    // The CRC starts at uint.MaxValue for each block and is carried through
                    // CalculateCont over every fill, so the commit carries one CRC over all bytes
                    // of that block.
                    uint crc = uint.MaxValue;

                    // A block takes fills only while one more full payload would stay strictly
                    // below bufferSize. For example, with bufferSize 1024 and maxPayload 48 there
                    // are 21 fills, so 1008 bytes per block. The final block may be smaller.
                    while (total > 0 && (filled + maxPayload) < bufferSize)
                    {
                        if (cb != null)
                        {
                            totalProgress = (uint)(((float)actSize / (float)count) * 100);
                            totalProgress = percentSection * totalProgress / 100;
                            cb(msg, currentPercentage + totalProgress);
                        }
                        // fill write buffer
                        if (total < maxPayload)
                            spaceThisTime = total;
                        else
                            spaceThisTime = maxPayload;

                        fillb.Size = spaceThisTime;

                        // The CRC below is computed over the report bytes just read from the
                        // stream, the same bytes that are then sent.
                        stream.Read(fillb.GetReportData(), (int)payloadStart, (int)spaceThisTime);

                        crc = Crc.CalculateCont(fillb.GetReportData(), (int)payloadStart, (int)spaceThisTime, crc);

                        if (!dev.HidDevice.Write(fillb.GetReportData()))
                            return false;

                        actSize += spaceThisTime;
                        filled += spaceThisTime;
                        total -= spaceThisTime;
                    }

                    // commit buffer
                    CommitWriteBufferReq Command = new CommitWriteBufferReq(dev.HidDevice, crc);

                    if (!dev.HidDevice.Write(Command.GetReportData()))
                        return false;

                    CommitWriteBufferCfm CommitAnswer = new CommitWriteBufferCfm(dev.HidDevice.Read());

                    if (!CommitAnswer.IsValid)
                        return false;

                    // reset at new address

                    startAddress += filled;

                    if (!dev.HidDevice.Write(new ResetWriteBufferReq(dev.HidDevice, startAddress).GetReportData()))
                        return false;

                    if (!new ResetWriteBufferCfm(dev.HidDevice.Read()).IsValid)
                        return false;

                    // The block counter restarts so the inner loop can fill a whole new buffer.
                    // The total and the progress counters carry on.
                    filled = 0;
                }

                if (cb != null)
                {
                    totalProgress = (uint)(((float)actSize / (float)count) * 100);
                    totalProgress = percentSection * totalProgress / 100;
                    cb(string.Format(CultureInfo.InvariantCulture, "{0} upload complete", addInfo != null && addInfo.Length > 0 ? addInfo : "Firmware"), currentPercentage + (uint)totalProgress);
                }

                return true;
            }
        }

        /// <summary>
        /// Erases a flash block. Precondition is that startAddress and endAddress are pages-aligned
        /// </summary>
        /// <param name="dev">the object</param>
        /// <param name="startAddress">the first EEE block to erase</param>
        /// <param name="endAddress">the last EEE block to erase</param>
        public static bool EraseFlashBlock(BootloaderBaseDevice dev, uint startAddress, uint endAddress)
        {
            // The start and end are passed as given. DownloadFirmware passes start plus file
            // length as the end.
            EraseFlashBlockReq request = new EraseFlashBlockReq(dev.HidDevice, startAddress, endAddress);

            if (!dev.HidDevice.Write(request.GetReportData()))
                return false;

            EraseFlashBlockCfm answer = new EraseFlashBlockCfm(dev.HidDevice.Read());

            return answer.IsValid;
        }

        /// <summary>
        /// Reads data from memory
        /// </summary>
        /// <param name="dev">the object</param>
        public static byte[] ReadMemory(BootloaderBaseDevice dev, uint startAddress, uint count)
        {
            // Versions 2 and 3 share the same reader, and any other version yields null.
            switch (dev.Version)
            {
                case 1: return ReadMemoryV1(dev, startAddress, count);
                case 2: return ReadMemoryV2(dev, startAddress, count);
                case 3: return ReadMemoryV2(dev, startAddress, count);
                case 4: return ReadMemoryV4(dev, startAddress, count);
            }
            return null;
        }

        /// <summary>
        /// Version 1: one request for the full count, a confirmation whose Count must echo it, then
        /// as many input reports as needed. Each report has the report ID at byte 0.
        /// </summary>
        static byte[] ReadMemoryV1(BootloaderBaseDevice dev, uint startAddress, uint count)
        {
            int remainingLength = (int)count;

            ReadMemoryReq packet = new ReadMemoryReq(dev.HidDevice, startAddress, count);

            if (!dev.HidDevice.Write(packet.GetReportData()))
                return null;

            ReadMemoryCfm answer = new ReadMemoryCfm(dev.HidDevice.Read());

            if (!answer.IsValid || answer.Count != count)
                return null;

            int offset = 0;
            byte[] ret = new byte[count];
            while (offset < remainingLength)
            {
                byte[] segment = dev.HidDevice.Read();
                if (segment == null)
                    return null;
                // The last report is cut to the bytes still missing. For example, 100 bytes with
                // 65-byte reports arrive as 64 + 36.
                int segmentLength = segment.Length - 1; // first is ReportID
                if (segmentLength > (remainingLength - offset))
                    segmentLength = remainingLength - offset;
                Array.Copy(segment, 1, ret, offset, segmentLength);
                offset += segmentLength;
            }
            return ret;
        }

        /// <summary>
        /// Versions 2 and 3: each chunk is a separate request, a confirmation that must echo the
        /// chunk size, and one data report. Any null or mismatch discards everything read so far
        /// and returns null.
        /// </summary>
        static byte[] ReadMemoryV2(BootloaderBaseDevice dev, uint startAddress, uint count)
        {
            uint actPos = 0;
            byte[] ret = new byte[count];

            ReadMemoryReq packet = new ReadMemoryReq(dev.HidDevice, 0, 0);

            // Two bytes of each input report are not data: byte 0 is skipped when copying, and one
            // further byte is held back. For example, 65-byte reports give 63 bytes per chunk, so
            // 100 bytes take 63 + 37.
            uint payloadSize = (uint)dev.HidDevice.Capabilities.InputReportByteLength - 2;

            while (count > 0)
            {
                uint spaceThisTime = (count > payloadSize) ? payloadSize : count;

                packet.StartAddress = startAddress;
                packet.Count = spaceThisTime;

                if (!dev.HidDevice.Write(packet.GetReportData()))
                    return null;

                ReadMemoryCfm answer = new ReadMemoryCfm(dev.HidDevice.Read());

                if (!answer.IsValid || answer.Count != spaceThisTime)
                    return null;

                // now get the bytes
                byte[] segment = dev.HidDevice.Read();
                if (segment == null)
                    return null;
                // The step is recomputed from the report actually received, capped at the bytes
                // still wanted, so the address and counters advance by what was copied.
                spaceThisTime = (uint)((segment.Length - 2) >= count ? count : (uint)(segment.Length - 2));

                Array.Copy(segment, 1, ret, actPos, spaceThisTime);

                actPos += spaceThisTime;
                startAddress += spaceThisTime;
                count -= spaceThisTime;
            }
            return ret;
        }

        /// <summary>
        /// Version 4: the data arrives inside the ReadMemoryExtCfm itself, which is told to expect
        /// the chunk size plus one byte. The payload is copied from index 1.
        /// </summary>
        static byte[] ReadMemoryV4(BootloaderBaseDevice dev, uint startAddress, uint count)
        {
            uint actPos = 0;
            byte[] ret = new byte[count];

            ReadMemoryExtReq packet = new ReadMemoryExtReq(dev.HidDevice, 0, 0);

            uint payloadSize = (uint)dev.HidDevice.Capabilities.InputReportByteLength - 2;

            while (count > 0)
            {
                uint spaceThisTime = (count > payloadSize) ? payloadSize : count;

                packet.StartAddress = startAddress;
                packet.Count = spaceThisTime;

                if (!dev.HidDevice.Write(packet.GetReportData()))
                    return null;

                ReadMemoryExtCfm answer = new ReadMemoryExtCfm(dev.HidDevice.Read(), spaceThisTime + 1);

                if (!answer.IsValid)
                    return null;

                Array.Copy(answer.Payload, 1, ret, actPos, spaceThisTime);

                actPos += spaceThisTime;
                startAddress += spaceThisTime;
                count -= spaceThisTime;
            }
            return ret;
        }

        /// <summary>
        /// Writes data to memory
        /// </summary>
        /// <param name="dev">the object</param>
        /// <param name="startAddress">start adress of writing data</param>
        /// <param name="data">the data to write</param>
        public static bool WriteMemory(BootloaderBaseDevice dev, uint startAddress, byte[] data)
        {
            // The version dispatch mirrors ReadMemory, except that version 3 has its own writer.
            // Unknown versions return false.
            switch (dev.Version)
            {
                case 1: return WriteMemoryV1(dev, startAddress, data);
                case 2: return WriteMemoryV2(dev, startAddress, data);
                case 3: return WriteMemoryV3(dev, startAddress, data);
                case 4: return WriteMemoryV4(dev, startAddress, data);
            }
            return false;
        }

        /// <summary>
        /// This is the same stream-after-one-request scheme as WriteFirmwareV1, but taken from an
        /// array and without progress. There is one confirmation at the end.
        /// </summary>
        static bool WriteMemoryV1(BootloaderBaseDevice dev, uint startAddress, byte[] data)
        {
            int count = data.Length;

            WriteMemoryReq writeRequest = new WriteMemoryReq(dev.HidDevice, startAddress, (uint)count);

            if (!dev.HidDevice.Write(writeRequest.GetReportData()))
                return false;

            int actSize = 0;

            byte[] tmpBuf = new byte[(int)dev.HidDevice.Capabilities.OutputReportByteLength];
            tmpBuf[0] = 0;
            while (actSize < count)
            {
                int spaceThisTime = tmpBuf.Length - 1;
                if (spaceThisTime > (count - actSize))
                    spaceThisTime = (int)(count - actSize);

                Array.Copy(data, actSize, tmpBuf, 1, spaceThisTime); // first is ReportID=0

                if (!dev.HidDevice.Write(tmpBuf))
                    return false;

                actSize += spaceThisTime;
            }

            WriteMemoryCfm writeAnswer = new WriteMemoryCfm(dev.HidDevice.Read());

            return writeAnswer.IsValid;
        }

        static bool WriteMemoryV2(BootloaderBaseDevice dev, uint startAddress, byte[] data)
        {
            byte[] reportData = new byte[dev.HidDevice.Capabilities.OutputReportByteLength];
            reportData[0] = 0;
            WriteMemoryReq packet = new WriteMemoryReq(dev.HidDevice, 0, 0);

            uint remaining = (uint)data.Length;
            uint actSize = 0;

            // Each pass sends a header, then one data report, then waits for a confirmation.
            while (remaining > 0)
            {
                // (almost) fill Reportlength
                uint spaceThisTime = (uint)reportData.Length - 1;
                if (spaceThisTime > remaining)
                    spaceThisTime = remaining;

                // set the writeMemoryReq packet
                packet.StartAddress = startAddress;
                packet.Count = remaining; // the payload packet includes only the count itself (length - 2), independent from the header length

                if (!dev.HidDevice.Write(packet.GetReportData()))
                    return false;

                // now set the actual data
                Array.Copy(data, actSize, reportData, 1, spaceThisTime); // first is ReportID=0

                if (!dev.HidDevice.Write(reportData))
                    return false;

                actSize += spaceThisTime;
                startAddress += spaceThisTime;
                remaining -= spaceThisTime;

                // finally wait for the answer
                WriteMemoryCfm writeAnswer = new WriteMemoryCfm(dev.HidDevice.Read());

                if (!writeAnswer.IsValid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This is the same single-report scheme as WriteFirmwareV3, with the chunk copied from the
        /// array into the request's report at payloadStart.
        /// </summary>
        static bool WriteMemoryV3(BootloaderBaseDevice dev, uint startAddress, byte[] data)
        {
            uint payloadStart = WriteMemoryExtReq.DataOffset + 1; // +1 for the request code at the beginning of the buffer
            // Chunks are rounded down to FlashAlignment exactly as in WriteFirmwareV3.
            uint maxPayload = (dev.HidDevice.Capabilities.OutputReportByteLength - payloadStart) & ~(dev.FlashAlignment - 1);

            WriteMemoryExtReq packet = new WriteMemoryExtReq(dev.HidDevice, 0, 0);

            uint total = (uint)data.Length;
            uint actual = 0;

            while (total > 0)
            {
                // (almost) fill Reportlength
                uint spaceThisTime = maxPayload;
                if (spaceThisTime > total)
                    spaceThisTime = total;

                // set the writeMemoryExtReq packet
                packet.StartAddress = startAddress;
                // The count sent here is the size of this chunk, the same as in WriteFirmwareV3.
                packet.Count = spaceThisTime;

                // now set the actual data
                Array.Copy(data, actual, packet.GetReportData(), payloadStart, spaceThisTime);

                if (!dev.HidDevice.Write(packet.GetReportData()))
                    return false;

                actual += spaceThisTime;
                startAddress += spaceThisTime;
                total -= spaceThisTime;

                // finally wait for the answer
                WriteMemoryExtCfm writeAnswer = new WriteMemoryExtCfm(dev.HidDevice.Read());

                if (!writeAnswer.IsValid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This is the same reset, fill, commit cycle as WriteFirmwareV4, without progress
        /// reporting.
        /// </summary>
        static bool WriteMemoryV4(BootloaderBaseDevice dev, uint startAddress, byte[] data)
        {
            if (!dev.HidDevice.Write(new ResetWriteBufferReq(dev.HidDevice, startAddress).GetReportData()))
                return false;

            ResetWriteBufferCfm resetbans = new ResetWriteBufferCfm(dev.HidDevice.Read());

            if (!resetbans.IsValid)
                return false;

            uint bufferSize = resetbans.BufferSize;

            FillWriteBufferReq fillb = new FillWriteBufferReq(dev.HidDevice, 0);

            uint payloadStart = FillWriteBufferReq.DataOffset + 1; // +1 for the request code at the beginning of the buffer
            uint maxPayload = (dev.HidDevice.Capabilities.OutputReportByteLength - payloadStart) & ~(dev.FlashAlignment - 1);

            /* total counts */
            uint total = (uint)data.Length;
            uint actual = 0;

            /* blockcounts */
            uint filled = 0;
            uint spaceThisTime = 0;

            while (total > 0)
            {
                // The fill limit is the same as in WriteFirmwareV4: a block ends when one more
                // full payload would reach bufferSize.
                while (total > 0 && (filled + maxPayload) < bufferSize)
                {
                    // fill write buffer
                    if (total < maxPayload)
                        spaceThisTime = total;
                    else
                        spaceThisTime = maxPayload;

                    fillb.Size = spaceThisTime;

                    Array.Copy(data, actual, fillb.GetReportData(), payloadStart, spaceThisTime);

                    if (!dev.HidDevice.Write(fillb.GetReportData()))
                        return false;

                    actual += spaceThisTime;
                    filled += spaceThisTime;
                    total -= spaceThisTime;
                }

                // commit buffer
                uint crc = Crc.Calculate(data, (int)(actual - filled), (int)filled);
                if (!dev.HidDevice.Write(new CommitWriteBufferReq(dev.HidDevice, crc).GetReportData()))
                    return false;

                CommitWriteBufferCfm CommitAnswer = new CommitWriteBufferCfm(dev.HidDevice.Read());

                if (!CommitAnswer.IsValid)
                    return false;

                // reset at new address

                startAddress += filled;

                if (!dev.HidDevice.Write(new ResetWriteBufferReq(dev.HidDevice, startAddress).GetReportData()))
                    return false;

                if (!new ResetWriteBufferCfm(dev.HidDevice.Read()).IsValid)
                    return false;

                filled = 0;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Error logs are read as fixed 32-byte records of eight little-endian 32-bit words,
        /// starting at startAddress. The last word of each record holds a CRC over the first 28
        /// bytes. Reading stops at an empty record or at endAddress, and a failed read returns null
        /// in place of the partial list.
        /// </summary>
        public static IList<ErrorLog> ReadErrorLog(BootloaderBaseDevice dev, uint startAddress, uint endAddress, bool readWorkaround = false)
        {
            uint readOffset = 0;
            List<ErrorLog> Result = new List<ErrorLog>();
            // The counter only matters when readWorkaround is set; it decides when the user is
            // asked whether to read past 40 records.
            int readCounter = 40; // some ISP1362 can read only 40 error logs
            bool allowMore = false;

            do
            {
                // The words start as 0xFFFFFFFF, so a shorter readout leaves the missing words at
                // MaxValue and ends the scan below.
                uint[] packed = { UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue, UInt32.MaxValue };
                byte[] readout = ReadMemory(dev, (uint)(startAddress + readOffset), (uint)(packed.Length * 4));
                if (readout != null)
                {
                    int pos;
                    int i;
                    // Bytes are put together little-endian. For example, 01 02 03 04 becomes
                    // 0x04030201.
                    for (pos = 0, i = 0; pos < readout.Length && i < packed.Length; pos += 4, i++)
                        packed[i] = (UInt32)(readout[pos + 0] | (readout[pos + 1] << 8) | (readout[pos + 2] << 16) | (readout[pos + 3] << 24));
                }
                else return null;

                // A first or last word of 0xFFFFFFFF marks an empty slot and ends the list without
                // adding it.
                if (packed[0] == UInt32.MaxValue || packed[packed.Length - 1] == UInt32.MaxValue)
                    break;

                // A CRC mismatch does not drop the record; it is kept, and the outcome goes to
                // ErrorLog as crcOK.
                bool crcOK = Crc.Calculate(readout, 0, readout.Length - 4) == packed[packed.Length - 1];

                Result.Add(new ErrorLog(packed, crcOK));

                readOffset += (uint)(packed.Length * 4);

                if (readWorkaround)
                {
                    if (--readCounter == 0)
                    {
                        // The dialog blocks the calling thread until answered. Choosing OK sets
                        // allowMore, which keeps the loop going with no further prompts.
                        if (MessageBox.Show(null, "You have more than 40 error logs.\nSome bootloaders have problems when reading more than 40 error logs.\nPress OK if you want to go on reading, or cancel to abort now.", "Question", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0) == DialogResult.OK)
                            allowMore = true;
                    }
                }
            } while (startAddress + readOffset < endAddress && (readCounter >= 0 || allowMore));
            return Result;
        }

        /// <summary>
        /// Debug entries are read in 1024-byte windows from startAddress. Each entry is a flags
        /// byte, a payload length byte, a 4-byte little-endian code file position and then the
        /// payload. A flags value of 0xFF marks the end of the list.
        /// </summary>
        public static IList<DebugData.DebugEntry> ReadDebugEntries(BootloaderBaseDevice dev, uint startAddress)
        {
            uint readOffset = startAddress;
            bool emptyFound = false;
            IList<DebugData.DebugEntry> Result = new List<DebugData.DebugEntry>();
            while (emptyFound == false)
            {
                byte[] readout = ReadMemory(dev, readOffset, 1024);
                if (readout != null)
                {
                    uint itemOffset = 0;
                    // An entry is only parsed while at least its 6-byte header still fits in the
                    // current window.
                    while (itemOffset <= 1024 - 6) // needs at least the size of the header
                    {
                        byte flags = readout[itemOffset];
                        // 0xFF flags end the whole scan, not just this window, because emptyFound
                        // stops the outer loop.
                        if (flags == 0xFF)
                        {
                            emptyFound = true;
                            break;
                        }
                        byte payloadLength = readout[itemOffset + 1];
                        uint codeFilePosition = (uint)(readout[(int)itemOffset + 2] |
                            ((uint)readout[itemOffset + 3] << 8) |
                            ((uint)readout[itemOffset + 4] << 16) |
                            ((uint)readout[itemOffset + 5] << 24));
                        // An entry that would reach or cross the window end is not parsed here.
                        // For example, at offset 1000 with a 30-byte payload, 1036 ≥ 1024, so the
                        // next window starts at this entry.
                        if ((itemOffset + 6 + payloadLength) >= 1024)
                            break;
                        byte[] payload = new byte[payloadLength];
                        Array.Copy(readout, itemOffset + 6, payload, 0, payloadLength);
                        // The entry's descriptor is looked up in DebugEntries by its flags byte.
                        Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData.DebugEntry newEntry =
                            new Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData.DebugEntry(
                                codeFilePosition,
                                flags,
                                payload,
                                Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.DebugData.DebugEntries.GetEntry(
                                    flags));
                        Result.Add(newEntry);
                        itemOffset += 6U + payloadLength;
                    }
                    // The next window starts where parsing stopped, so an entry cut off at the
                    // window end is read again in full.
                    readOffset += itemOffset;
                }
                else
                {
                    // One failed read discards all entries collected so far and returns null.
                    return null;
                }
            }
            return Result;
        }
    }
}
