// Stand-in for the WAPLink side of an accessory's firmware: answers the WAPLink packets the program sends
// (accessory info, configuration read/store/commit, ping, reboot) from the accessory's own state.
using System;
using System.Text;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types.Configuration;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class WapLinkInterface : SimulatedHidDevice
    {
        /// <summary>
        /// Status the WAPLink confirmations carry for success.
        /// </summary>
        protected const byte Success = 1;
        protected const byte Failure = 0;

        private readonly WapLinkAccessory accessory;

        public WapLinkInterface(WapLinkAccessory accessory, ushort productId, string product, byte reportId)
            : base(productId, product, accessory.SerialNumber)
        {
            this.accessory = accessory;
            ReportId = reportId;
        }

        public byte ReportId { get; private set; }

        protected internal override void Receive(byte[] report)
        {
            WapLinkFrame frame = new WapLinkFrame(report);
            if (!frame.IsValid)
            {
                return;
            }
            switch (frame.Header.Type)
            {
                case ProtocolType.Control:
                    if (frame.Command == (byte)ControlCommand.AccessoryInfoReq)
                    {
                        AnswerAccessoryInfo();
                    }
                    break;
                case ProtocolType.Configuration:
                    OnConfiguration(frame, report);
                    break;
                case ProtocolType.Command:
                    OnCommand(frame, report);
                    break;
                default:
                    OnOtherProtocol(frame, report);
                    break;
            }
        }

        /// <summary>
        /// Relay protocols and the like, in the interfaces that have them.
        /// </summary>
        protected virtual void OnOtherProtocol(WapLinkFrame frame, byte[] report)
        {
        }

        /// <summary>
        /// A new answer buffer of the report length, starting with the report id.
        /// </summary>
        protected byte[] NewReport()
        {
            byte[] data = new byte[ReportLength];
            data[0] = ReportId;
            return data;
        }

        /// <summary>
        /// Sets type, payload length and source in the answer's header and queues it with its CRC.
        /// </summary>
        protected void Send(Packet answer, ProtocolType type, int payloadLength)
        {
            answer.Header.Type = type;
            answer.Header.Length = (ushort)payloadLength;
            answer.Header.Source = accessory.InternalId;
            Answer(answer.GetReportData());
        }

        private void AnswerAccessoryInfo()
        {
            Version version = accessory.FirmwareVersion;
            AccessoryInfoAnswer cfm = new AccessoryInfoAnswer(NewReport());
            cfm.Command = ControlCommand.AccessoryInfoCfm;
            cfm.Status = Success;
            cfm.AccessoryType = 1;
            cfm.VersionMajor = (byte)version.Major;
            cfm.VersionIntermediate = (byte)version.Minor;
            cfm.VersionMinor = (byte)version.Build;
            cfm.VersionDev = accessory.LayoutVersion;
            cfm.DeviceType = accessory.AccessoryType;
            cfm.InternalId = accessory.InternalId;
            cfm.SetSerialNumber(accessory.SerialNumber);
            cfm.VersionCommonLayout = accessory.CommonLayoutVersion;
            Send(cfm, ProtocolType.Control, 30);
        }

        private void OnConfiguration(WapLinkFrame frame, byte[] report)
        {
            switch ((ConfigurationCommand)frame.Command)
            {
                case ConfigurationCommand.ReadDataReq:
                    {
                        ushort index = Decode(new ReadDataReq(Codec, 0), report, p => p.GetReportData()).Type;
                        byte[] value;
                        ReadDataAnswer cfm = new ReadDataAnswer(NewReport());
                        cfm.Command = ConfigurationCommand.ReadDataCfm;
                        cfm.Type = index;
                        lock (accessory.Items)
                        {
                            accessory.Items.TryGetValue(index, out value);
                        }
                        cfm.Status = value != null ? Success : Failure;
                        value = value ?? new byte[0];
                        cfm.Length = (byte)value.Length;
                        cfm.SetValue(value);
                        Send(cfm, ProtocolType.Configuration, 5 + value.Length);
                    }
                    break;
                case ConfigurationCommand.StoreDataReq:
                    {
                        StoreDataReq req = Decode(new StoreDataReq(Codec, 0), report, p => p.GetReportData());
                        // the value follows the command, type and length bytes
                        byte[] value = frame.Bytes(4, req.Length);
                        bool stored;
                        lock (accessory.Items)
                        {
                            // only the items the accessory has, with their length, can be stored
                            byte[] old;
                            stored = accessory.Items.TryGetValue(req.Type, out old) && old.Length == value.Length;
                            if (stored)
                            {
                                accessory.Items[req.Type] = value;
                            }
                        }
                        StoreDataCfm cfm = new StoreDataCfm(NewReport(), false);
                        cfm.Command = ConfigurationCommand.StoreDataCfm;
                        cfm.Status = stored ? Success : Failure;
                        Send(cfm, ProtocolType.Configuration, 2);
                    }
                    break;
                case ConfigurationCommand.CommitDataReq:
                    {
                        // items are kept in place as they are stored: the commit has nothing left to do
                        CommitDataCfm cfm = new CommitDataCfm(NewReport(), false);
                        cfm.Command = ConfigurationCommand.CommitDataCfm;
                        cfm.Status = Success;
                        Send(cfm, ProtocolType.Configuration, 2);
                    }
                    break;
            }
        }

        private void OnCommand(WapLinkFrame frame, byte[] report)
        {
            switch ((CommandCommand)frame.Command)
            {
                case CommandCommand.PingReq:
                    {
                        PingReq req = Decode(new PingReq(Codec, 0), report, p => p.GetReportData());
                        PingCfm cfm = new PingCfm(NewReport(), false);
                        cfm.Command = CommandCommand.PingCfm;
                        cfm.Status = Success;
                        cfm.Byte = req.Byte;
                        Send(cfm, ProtocolType.Command, 3);
                    }
                    break;
                case CommandCommand.RebootReq:
                    accessory.Reboot(false);
                    break;
                case CommandCommand.RebootInModeReq:
                    // mode 0x02 is the bootloader, any other mode the application
                    accessory.Reboot(frame.Byte(1) == 0x02);
                    break;
            }
        }

        /// <summary>
        /// Any WAPLink packet: header, command byte and the payload bytes after it.
        /// </summary>
        protected class WapLinkFrame : Packet
        {
            public WapLinkFrame(byte[] data)
                : base(data, true)
            {
            }

            public byte Command
            {
                get { return GetInt8U((long)Offset.Header); }
            }

            public byte Byte(int payloadOffset)
            {
                return GetInt8U((long)Offset.Header + payloadOffset);
            }

            public byte[] Bytes(int payloadOffset, int count)
            {
                byte[] result = new byte[count];
                GetBytes((long)Offset.Header + payloadOffset, result);
                return result;
            }
        }

        private class AccessoryInfoAnswer : AccessoryInfoCfm
        {
            public AccessoryInfoAnswer(byte[] data)
                : base(data)
            {
            }

            public void SetSerialNumber(string serialNumber)
            {
                byte[] field = new byte[16];
                byte[] text = Encoding.ASCII.GetBytes(serialNumber);
                Array.Copy(text, field, Math.Min(text.Length, field.Length));
                SetBytes((long)Offset.Header + 13, field);
            }
        }

        private class ReadDataAnswer : ReadDataCfm
        {
            public ReadDataAnswer(byte[] data)
                : base(data, null, false)
            {
            }

            public void SetValue(byte[] value)
            {
                SetBytes((long)Offset.Header + 5, value);
            }
        }

        /// <summary>
        /// The stored bytes of a configuration item as the project's item classes encode the value,
        /// with the item layout of the firmware database.
        /// </summary>
        public static byte[] EncodeItem(ushort accessoryType, int layoutVersion, int commonLayoutVersion, ushort index, object value)
        {
            ConfigItem item = ConfigItems.GetItem(accessoryType, layoutVersion, commonLayoutVersion, index);
            item.Value = value;
            return item.Data;
        }
    }
}
