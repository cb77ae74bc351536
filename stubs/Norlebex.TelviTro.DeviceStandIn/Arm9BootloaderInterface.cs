// Stand-in for the ARM9 bootloader of an accessory (protocol version 4): version, memory read, erase,
// write buffer reset/fill/commit, checksum, messages and reboot, on the accessory's flash; the DynSL device type
// query and the commands for the accessory's Bluetooth chip.
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class Arm9BootloaderInterface : SimulatedHidDevice
    {
        private const uint ProtocolVersion = 4;
        private const byte Ok = 0x00;
        private const byte Error = 0x01;
        private const byte GetDeviceTypeCommand = 19;
        private const byte GetDeviceTypeConfirm = 20;

        private readonly Arm9Accessory accessory;
        private readonly List<byte> writeBuffer = new List<byte>();
        private uint writeAddress;

        public Arm9BootloaderInterface(Arm9Accessory accessory, ushort productId)
            : base(productId, accessory.Product + " Bootloader", string.Empty)
        {
            this.accessory = accessory;
            ReportLength = accessory.BootloaderReportLength;
        }

        protected internal override void Receive(byte[] report)
        {
            BootloaderFrame frame = new BootloaderFrame(report);
            if (frame.IsValid && frame.Type == ProtocolType.Escort && (byte)frame.Command == GetDeviceTypeCommand)
            {
                // device type 0 is the variant with Bluetooth
                BootloaderFrame cfm = NewAnswer(d => new BootloaderFrame(d), (DownloadCommand)GetDeviceTypeConfirm, Ok);
                cfm.Type = ProtocolType.Escort;
                cfm.SetUInt32(4, accessory.Bluetooth != null ? 0u : 1u);
                Answer(cfm.GetReportData());
                return;
            }
            if (!frame.IsValid || frame.Type != ProtocolType.Download)
            {
                return;
            }
            switch (frame.Command)
            {
                case DownloadCommand.VersionReq:
                    {
                        VersionCfm cfm = NewAnswer(d => new VersionCfm(d), DownloadCommand.VersionCfm, Ok);
                        cfm.Version = ProtocolVersion;
                        Answer(cfm.GetReportData());
                    }
                    break;
                case DownloadCommand.RevisionReq:
                    {
                        RevisionCfm cfm = NewAnswer(d => new RevisionCfm(d), DownloadCommand.RevisionCfm, Ok);
                        cfm.Revision = 1;
                        Answer(cfm.GetReportData());
                    }
                    break;
                case DownloadCommand.MinorRevisionReq:
                    Answer(NewAnswer(d => new MinorRevisionCfm(d), DownloadCommand.MinorRevisionCfm, Ok).GetReportData());
                    break;
                case DownloadCommand.WriteMessageReq:
                    Answer(NewAnswer(d => new WriteMessageCfm(d), DownloadCommand.WriteMessageCfm, Ok).GetReportData());
                    break;
                case DownloadCommand.ReadMemoryExtReq:
                    {
                        ReadMemoryExtReq req = Decode(new ReadMemoryExtReq(Codec, 0, 0), report, p => p.GetReportData());
                        uint count = Math.Min(req.Count, (uint)ReportLength - 9);
                        ReadMemoryExtCfm cfm = NewAnswer(d => new ReadMemoryExtCfm(d, 0), DownloadCommand.ReadMemoryExtCfm, Ok);
                        byte[] data = cfm.GetReportData();
                        // the payload starts with a byte the host skips, then the bytes read
                        Array.Copy(accessory.ReadFlash(req.StartAddress, count), 0, data, 9, count);
                        Answer(data);
                    }
                    break;
                case DownloadCommand.EraseFlashBlockReq:
                    {
                        EraseFlashBlockReq req = Decode(new EraseFlashBlockReq(Codec, 0, 0), report, p => p.GetReportData());
                        accessory.EraseFlash(req.StartAddress, req.EndAddess);
                        Answer(NewAnswer(d => new EraseFlashBlockCfm(d), DownloadCommand.EraseFlashBlockCfm, Ok).GetReportData());
                    }
                    break;
                case DownloadCommand.ResetWriteBufferReq:
                    {
                        writeAddress = Decode(new ResetWriteBufferReq(Codec, 0), report, p => p.GetReportData()).Address;
                        writeBuffer.Clear();
                        ResetWriteBufferCfm cfm = NewAnswer(d => new ResetWriteBufferCfm(d), DownloadCommand.ResetWriteBufferCfm, Ok);
                        cfm.BufferSize = accessory.BootloaderWriteBufferSize;
                        Answer(cfm.GetReportData());
                    }
                    break;
                case DownloadCommand.FillWriteBufferReq:
                    {
                        // no confirmation: the data follow the command, size and dummy fields
                        uint size = Decode(new FillWriteBufferReq(Codec, 0), report, p => p.GetReportData()).Size;
                        int start = (int)FillWriteBufferReq.DataOffset + 1;
                        for (int i = 0; i < size && start + i < report.Length && writeBuffer.Count < accessory.BootloaderWriteBufferSize; i++)
                        {
                            writeBuffer.Add(report[start + i]);
                        }
                    }
                    break;
                case DownloadCommand.CommitWriteBufferReq:
                    {
                        uint expected = Decode(new CommitWriteBufferReq(Codec, 0), report, p => p.GetReportData()).Checksum;
                        byte[] data = writeBuffer.ToArray();
                        uint crc = Crc.Calculate(data, 0, data.Length);
                        // only a buffer that arrived whole is written
                        if (crc == expected)
                        {
                            accessory.WriteFlash(writeAddress, data);
                        }
                        CommitWriteBufferCfm cfm = NewAnswer(d => new CommitWriteBufferCfm(d), DownloadCommand.CommitWriteBufferCfm, crc == expected ? Ok : Error);
                        cfm.CalculatedChecksum = crc;
                        Answer(cfm.GetReportData());
                    }
                    break;
                case DownloadCommand.ReadChecksum2Req:
                    {
                        ReadChecksum2Req req = Decode(new ReadChecksum2Req(Codec, 0, 0), report, p => p.GetReportData());
                        byte[] data = accessory.ReadFlash(req.StartAddress, req.Count);
                        ReadChecksum2Cfm cfm = NewAnswer(d => new ReadChecksum2Cfm(d), DownloadCommand.ReadChecksum2Cfm, Ok);
                        cfm.Checksum = Crc.Calculate(data, 0, data.Length);
                        Answer(cfm.GetReportData());
                    }
                    break;
                case DownloadCommand.BluetoothReq:
                    {
                        BluetoothReq req = Decode(new BluetoothReq(Codec), report, p => p.GetReportData());
                        // the message follows the request header
                        int start = (int)BluetoothReq.HeaderLength + 1;
                        byte[] message = new byte[report.Length - start];
                        Array.Copy(report, start, message, 0, message.Length);
                        byte[] answer = accessory.Bluetooth != null ? accessory.Bluetooth.Command(req.CommandType, message) : null;
                        if (answer != null)
                        {
                            BluetoothCfm cfm = NewAnswer(d => new BluetoothCfm(d), DownloadCommand.BluetoothCfm, Ok);
                            Array.Copy(answer, 0, cfm.GetReportData(), BluetoothCfm.MessageOffset, answer.Length);
                            Answer(cfm.GetReportData());
                        }
                    }
                    break;
                case DownloadCommand.RebootReq:
                    accessory.Reboot(false);
                    break;
                case DownloadCommand.RebootPrmReq:
                    // mode 1 starts the application, any other mode stays in the bootloader
                    accessory.Reboot(frame.UInt32(3) != 1);
                    break;
            }
        }

        private T NewAnswer<T>(Func<byte[], T> create, DownloadCommand command, byte status) where T : Packet
        {
            T answer = create(new byte[ReportLength]);
            answer.Type = ProtocolType.Download;
            answer.Header = 0xA5;
            BootloaderFrame frame = new BootloaderFrame(answer.GetReportData());
            frame.SetCommand(command, status);
            return answer;
        }

        /// <summary>
        /// Any bootloader packet: type, header, command, then fields counted from the type byte.
        /// </summary>
        private class BootloaderFrame : Packet
        {
            public BootloaderFrame(byte[] data)
                : base(data)
            {
            }

            public DownloadCommand Command
            {
                get { return (DownloadCommand)GetInt8U(2); }
            }

            public void SetCommand(DownloadCommand command, byte status)
            {
                SetInt8U(2, (byte)command);
                SetInt8U(3, status);
            }

            public uint UInt32(int offset)
            {
                return GetInt32U(offset);
            }

            public void SetUInt32(int offset, uint value)
            {
                SetInt32U(offset, value);
            }
        }
    }
}
