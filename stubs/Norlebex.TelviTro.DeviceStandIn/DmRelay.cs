// Stand-in for a DM relay (an Inspiro, accessory type 44, USB product 0x0105): a WAPLink accessory that
// carries WACP messages and WFU frames to the wireless DM receiver it reaches.
using System;
using System.Collections.Generic;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;

namespace Norlebex.TelviTro.DeviceStandIn
{
    /// <summary>
    /// Plugging the relay always yields the same relay interface, whatever mode is asked for, and
    /// that interface forwards relay traffic to the relay's DmReceiver only after the matching
    /// start request: WACP messages after StartWacpReq (otherwise the confirmation reports a stack
    /// timeout), and WFU frames after StartWfuReq or StartRemoteWfuReq. The receiver's WFU answers
    /// are queued, and each relay confirmation returns at most three of them, so the rest come back
    /// on later polls until StopWfuReq clears the queue.
    /// </summary>
    public class DmRelay : WapLinkAccessory
    {
        private const int WfuFrameSize = 32;

        /// <summary>
        /// An Inspiro relay with firmware 4.1.0 that reaches the given receiver.
        /// </summary>
        public static DmRelay Inspiro(uint internalId, string serialNumber, DmReceiver receiver)
        {
            return new DmRelay(44, 0x0105, "Inspiro", internalId, serialNumber, new Version(4, 1, 0), receiver);
        }

        public DmRelay(ushort accessoryType, ushort productId, string product, uint internalId, string serialNumber, Version firmwareVersion, DmReceiver receiver)
            : base(accessoryType, productId, product, internalId, serialNumber, 1, 1)
        {
            FirmwareVersion = firmwareVersion;
            Receiver = receiver;
        }

        #region Properties

        public override Version FirmwareVersion { get; }
        public DmReceiver Receiver { get; private set; }

        #endregion

        /// <summary>
        /// The relay has no bootloader face: it always comes back as itself.
        /// </summary>
        protected override SimulatedHidDevice CreateInterface(bool bootloader)
        {
            return new DmRelayInterface(this);
        }

        /// <summary>
        /// The relay's USB face: the WAPLink application plus the WACP and WFU relay protocols.
        /// Its reports are long enough for three WFU frames.
        /// </summary>
        private class DmRelayInterface : WapLinkInterface
        {
            private const ushort RelayReportLength = 129;
            private const int MaxWfuFramesPerAnswer = 3;

            private readonly DmRelay relay;
            private readonly Queue<byte[]> wfuAnswers = new Queue<byte[]>();
            private bool wacpStarted;
            private bool wfuStarted;

            public DmRelayInterface(DmRelay relay)
                : base(relay, relay.ProductId, relay.Product, 0)
            {
                this.relay = relay;
                ReportLength = RelayReportLength;
            }

            protected override void OnOtherProtocol(WapLinkFrame frame, byte[] report)
            {
                if (frame.Header.Type == ProtocolType.WACPRelay)
                {
                    OnWacpRelay((WacpRelayCommand)frame.Command, report);
                }
                else if (frame.Header.Type == ProtocolType.WFURelay)
                {
                    OnWfuRelay((WfuRelayCommand)frame.Command, frame);
                }
            }

            private void OnWacpRelay(WacpRelayCommand command, byte[] report)
            {
                switch (command)
                {
                    case WacpRelayCommand.StartWacpReq:
                        wacpStarted = true;
                        SendStatus(ProtocolType.WACPRelay, (byte)WacpRelayCommand.StartWacpCfm, Success);
                        break;
                    case WacpRelayCommand.StopWacpReq:
                        wacpStarted = false;
                        SendStatus(ProtocolType.WACPRelay, (byte)WacpRelayCommand.StopWacpCfm, Success);
                        break;
                    case WacpRelayCommand.RebootWacpSwitchReq:
                        // the receiver restarts in its loader, ready for WFU
                        relay.Receiver.RebootToWfu();
                        SendStatus(ProtocolType.WACPRelay, (byte)WacpRelayCommand.RelayWacpSwitchCfm, Success);
                        break;
                    case WacpRelayCommand.RelayWacpReq:
                        {
                            RelayWACPReq req = Decode(new RelayWACPReq(CodecOf(ReportLength), 0), report, p => p.GetReportData());
                            byte[] answer = wacpStarted ? relay.Receiver.OnWacp(req.Message) : null;
                            RelayWACPCfm cfm = new RelayWACPCfm(NewReport(), false);
                            cfm.Command = WacpRelayCommand.RelayWacpCfm;
                            cfm.TransportChannel = req.TransportChannel;
                            cfm.DeviceAddress = relay.Receiver.Address;
                            cfm.AckRequestStatus = req.AckRequestStatus;
                            cfm.Status = (byte)(answer != null ? WacpRelayStatus.e_transfer_complete : WacpRelayStatus.e_transfer_timed_out_in_stack);
                            cfm.Message = answer ?? new byte[0];
                            Send(cfm, ProtocolType.WACPRelay, 12 + cfm.LengthMessage);
                        }
                        break;
                }
            }

            private void OnWfuRelay(WfuRelayCommand command, WapLinkFrame frame)
            {
                switch (command)
                {
                    case WfuRelayCommand.StartWfuReq:
                        wfuStarted = true;
                        SendStatus(ProtocolType.WFURelay, (byte)WfuRelayCommand.StartWfuCfm, Success);
                        break;
                    case WfuRelayCommand.StartRemoteWfuReq:
                        wfuStarted = true;
                        SendStatus(ProtocolType.WFURelay, (byte)WfuRelayCommand.StartRemoteWfuCfm, Success);
                        break;
                    case WfuRelayCommand.StopWfuReq:
                        wfuStarted = false;
                        wfuAnswers.Clear();
                        SendStatus(ProtocolType.WFURelay, (byte)WfuRelayCommand.StopWfuCfm, Success);
                        break;
                    case WfuRelayCommand.RelayWfuReq:
                        {
                            // the frames go to the receiver; its answers come back with this or a later poll
                            int count = frame.Byte(1);
                            for (int i = 0; wfuStarted && i < count; i++)
                            {
                                byte[] answer = relay.Receiver.OnWfu(frame.Bytes(2 + i * WfuFrameSize, WfuFrameSize));
                                if (answer != null)
                                {
                                    wfuAnswers.Enqueue(answer);
                                }
                            }
                            RelayWfuAnswer cfm = new RelayWfuAnswer(NewReport());
                            cfm.Status = wfuStarted ? Success : Failure;
                            byte sent = 0;
                            while (wfuAnswers.Count > 0 && sent < MaxWfuFramesPerAnswer)
                            {
                                cfm.SetFrame(sent++, wfuAnswers.Dequeue());
                            }
                            cfm.SetFrameCount(sent);
                            Send(cfm, ProtocolType.WFURelay, 3 + sent * WfuFrameSize);
                        }
                        break;
                }
            }

            /// <summary>
            /// The start, stop and switch confirmations: command and status.
            /// </summary>
            private void SendStatus(ProtocolType type, byte command, byte status)
            {
                StatusAnswer answer = new StatusAnswer(NewReport(), command, status);
                Send(answer, type, 2);
            }
        }

        private class StatusAnswer : Packet
        {
            public StatusAnswer(byte[] data, byte command, byte status)
                : base(data, false)
            {
                SetInt8U((long)Offset.Header, command);
                SetInt8U((long)Offset.Header + 1, status);
            }
        }

        private class RelayWfuAnswer : RelayWFUCfm
        {
            private const int FrameCountOffset = 18;
            private const int FramesOffset = 19;

            public RelayWfuAnswer(byte[] data)
                : base(data, false)
            {
                Command = WfuRelayCommand.RelayWfuCfm;
            }

            public void SetFrameCount(byte count)
            {
                SetInt8U(FrameCountOffset, count);
            }

            public void SetFrame(int index, byte[] frame)
            {
                SetBytes(FramesOffset + index * WfuFrameSize, frame);
            }
        }
    }
}
