// Stand-in for a wireless DM receiver behind a DM relay: its name, serial number, hardware and ROM version,
// and its flash with the application image, whose version it reports. In application mode it answers WACP
// messages (monitoring, extended monitoring, set name), in WFU mode the WFU frames of a firmware upgrade.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WFU.Protocol;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class DmReceiver
    {
        /// <summary>
        /// Word address of the application image (0xC00000 + the images' entry point 0x100).
        /// </summary>
        internal const uint ApplicationStart = 0xC00100;
        private const uint UnlockMagicNumber = 0x00C25E0A;
        private const byte Success = 0;
        private const byte Failure = 1;

        /// <summary>
        /// Flash bytes by byte address (word address * 4).
        /// </summary>
        private readonly SimulatedFlash flash = new SimulatedFlash();
        private bool unlocked;

        /// <summary>
        /// A DM receiver (device type 120, hardware 1.2, ROM 3.2.5.0) running the given firmware version.
        /// </summary>
        public static DmReceiver Receiver(uint internalId, string serialNumber, string firmwareVersion, string name)
        {
            DmReceiver receiver = new DmReceiver(120, internalId, serialNumber, name, 0x12, 0x03020500);
            receiver.Write(ApplicationStart, Encoding.ASCII.GetBytes("DM receiver firmware " + firmwareVersion + "\n"));
            return receiver;
        }

        public DmReceiver(ushort deviceType, uint internalId, string serialNumber, string name, byte hardwareVersion, uint romVersion)
        {
            DeviceType = deviceType;
            InternalId = internalId;
            SerialNumber = serialNumber;
            Name = name;
            HardwareVersion = hardwareVersion;
            RomVersion = romVersion;
        }

        #region Properties

        public ushort DeviceType { get; private set; }
        public uint InternalId { get; private set; }
        public string SerialNumber { get; private set; }
        public string Name { get; private set; }
        public byte HardwareVersion { get; private set; }
        public uint RomVersion { get; private set; }

        /// <summary>
        /// In WFU mode the receiver runs its loader, which takes firmware frames instead of WACP.
        /// </summary>
        public bool InWfuMode { get; private set; }

        /// <summary>
        /// The version the application image names, null without a valid image.
        /// </summary>
        public Version FirmwareVersion
        {
            get { return flash.ImageVersion(ApplicationStart * 4, "firmware"); }
        }

        /// <summary>
        /// The address the relay gives for the receiver: device type and internal id, high byte first.
        /// </summary>
        internal byte[] Address
        {
            get { return new[] { (byte)(DeviceType >> 8), (byte)DeviceType }.Concat(BigEndian(InternalId)).ToArray(); }
        }

        #endregion

        /// <summary>
        /// The relay's reboot-and-switch: the receiver restarts in its loader.
        /// </summary>
        internal void RebootToWfu()
        {
            InWfuMode = true;
        }

        #region WACP

        /// <summary>
        /// Answers one WACP message in application mode; null when it does not answer.
        /// </summary>
        internal byte[] OnWacp(byte[] message)
        {
            if (InWfuMode || message.Length == 0)
            {
                return null;
            }
            List<byte> answer = new List<byte>();
            switch ((WACPCommand)message[0])
            {
                case WACPCommand.E_WACP_MONITORING_REQ:
                    {
                        Version version = FirmwareVersion;
                        answer.Add((byte)WACPCommand.E_WACP_MONITORING_CFM);
                        answer.Add(1);
                        answer.AddRange(Field(Encoding.ASCII.GetBytes(SerialNumber), 10));
                        answer.AddRange(BigEndian(0x00010203));
                        answer.AddRange(BigEndian((uint)((version.Major << 8) | version.Minor)));
                        answer.Add(200);
                    }
                    break;
                case WACPCommand.E_WACP_EXTMONITORING_REQ:
                    answer.Add((byte)WACPCommand.E_WACP_EXTMONITORING_CFM);
                    answer.Add(1);
                    answer.Add(0);
                    // product name, hardware version, chip (ROM) version and customer name follow
                    answer.AddRange(new byte[] { 0x17, 0x00, 0x00 });
                    answer.AddRange(Field(Encoding.ASCII.GetBytes("DM Receiver"), 16));
                    answer.Add(HardwareVersion);
                    answer.AddRange(BigEndian(RomVersion));
                    answer.AddRange(Field(Encoding.UTF8.GetBytes(Name), 16));
                    break;
                case WACPCommand.E_WACP_DRXSETNAME_REQ:
                    Name = Encoding.UTF8.GetString(message.Skip(1).Take(16).Reverse().TakeWhile(b => b != 0).ToArray());
                    answer.Add((byte)WACPCommand.E_WACP_DRXSETNAME_CFM);
                    answer.Add((byte)WACP_STATUS.WACP_SUCCESSFUL);
                    break;
                default:
                    answer.Add((byte)WACPCommand.E_WACP_ERROR_CFM);
                    answer.Add((byte)WACP_STATUS.WACP_ERROR);
                    answer.Add(message[0]);
                    break;
            }
            return answer.ToArray();
        }

        /// <summary>
        /// A text field of the given size as WACP carries it: last byte first, zero padded.
        /// </summary>
        private static IEnumerable<byte> Field(byte[] text, int size)
        {
            return text.Take(size).Concat(new byte[Math.Max(0, size - text.Length)]).Reverse();
        }

        private static byte[] BigEndian(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        #endregion

        #region WFU

        /// <summary>
        /// Answers one 32-byte WFU frame in WFU mode; null when it does not answer.
        /// </summary>
        internal byte[] OnWfu(byte[] frame)
        {
            if (!InWfuMode)
            {
                return null;
            }
            byte[] data = new byte[32];
            switch (new GenericCommandCfm(frame).Command)
            {
                case ControlCommand.StatusInfoReq:
                    {
                        StatusInfoCfm cfm = Cfm(new StatusInfoCfm(data), ControlCommand.StatusInfoCfm, Success);
                        cfm.DeviceType = DeviceType;
                        cfm.HWVersion = HardwareVersion;
                        cfm.ROMType = (ushort)(RomVersion >> 16);
                        cfm.ROMversion = (ushort)RomVersion;
                        cfm.DeviceUniqueID = InternalId;
                        cfm.BatteryState = 80;
                    }
                    break;
                case ControlCommand.UnlockReq:
                    unlocked = new UnlockReq(frame).MagicNumber == UnlockMagicNumber;
                    Cfm(new UnlockCfm(data), ControlCommand.UnlockCfm, unlocked ? Success : Failure);
                    break;
                case ControlCommand.LockReq:
                    unlocked = false;
                    Cfm(new LockCfm(data), ControlCommand.LockCfm, Success);
                    break;
                case ControlCommand.EraseReq:
                    // the loader erases the whole application area
                    if (unlocked)
                    {
                        flash.Erase(uint.MinValue, uint.MaxValue);
                    }
                    Cfm(new EraseCfm(data), ControlCommand.EraseCfm, unlocked ? Success : Failure);
                    break;
                case ControlCommand.SetFlashAddrReq:
                    Cfm(new SetFlashAddrCfm(data), ControlCommand.SetFlashAddrCfm, Success);
                    break;
                case ControlCommand.WriteReq:
                    {
                        WriteReq req = new WriteReq(frame);
                        if (unlocked)
                        {
                            Write(req.Address, req.DataToWrite.Take(req.SendLength).ToArray());
                        }
                        WriteCfm cfm = Cfm(new WriteCfm(data), ControlCommand.WriteCfm, unlocked ? Success : Failure);
                        cfm.WriteLength = unlocked ? req.SendLength : (byte)0;
                    }
                    break;
                case ControlCommand.ChkSumReq:
                    {
                        CheckSumReq req = new CheckSumReq(frame);
                        byte[] bytes = Read(req.Address, req.CheckLength);
                        CheckSumCfm cfm = Cfm(new CheckSumCfm(data), ControlCommand.ChkSumCfm, Success);
                        cfm.Address = req.Address;
                        cfm.CheckLength = req.CheckLength;
                        // the standard CRC-32 (final XOR included)
                        cfm.CheckSum = Crc.Calculate(bytes, 0, bytes.Length) ^ 0xFFFFFFFF;
                    }
                    break;
                case ControlCommand.ExecuteReq:
                    // the loader starts the application when the flash holds one; no answer
                    InWfuMode = FirmwareVersion == null;
                    return null;
                default:
                    return null;
            }
            return data;
        }

        private static T Cfm<T>(T cfm, ControlCommand command, byte result) where T : GenericCommandCfm
        {
            cfm.Type = WFUPacket.WFUType.WFU_Version1;
            cfm.Command = command;
            cfm.Result = result;
            return cfm;
        }

        #endregion

        #region Flash

        private byte[] Read(uint wordAddress, uint count)
        {
            return flash.Read(wordAddress * 4, count);
        }

        private void Write(uint wordAddress, byte[] data)
        {
            flash.Write(wordAddress * 4, data);
        }

        #endregion
    }
}
