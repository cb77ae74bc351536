// Stand-in for the Bluetooth chip some ARM9 accessories carry behind their bootloader: power, the messages it
// queues for the bootloader, BCSP link establishment and the DFU requests, on its own firmware image.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth;

namespace Norlebex.TelviTro.DeviceStandIn
{
    public class BluetoothChip
    {
        #region Message layout (BluetoothDfu's messages: 4-byte header, then the payload)

        private const byte MessageElroto = 0x01;
        private const byte MessageBcsp = 0x02;
        private const byte PacketIndication = 0x02;
        private const byte StartupIndication = 0x15;
        private const byte InitCompleteIndication = 0x1E;
        private const byte BcspLinkEstablishment = 1;
        private const byte BcspDfu = 12;

        #endregion

        #region DFU requests and states (numbered as in the USB DFU class)

        private const byte DfuDownload = 1;
        private const byte DfuGetStatus = 3;
        private const byte DfuClearStatus = 4;
        private const byte DfuGetState = 5;
        private const byte DfuGetDevice = 8;
        private const byte DfuGetFunction = 9;
        private const byte StateAppIdle = 0;
        private const byte StateDfuIdle = 2;
        private const byte StateDownloadIdle = 5;
        private const byte StateError = 10;
        private const byte StatusOk = 0;
        private const byte StatusAddressError = 8;
        private const ushort DownloadCapableAndManifest = 0x05;
        private const ushort TransferSize = 32;

        #endregion

        private static readonly byte[] Sync = { 0xDA, 0xDC, 0xED, 0xED };
        private static readonly byte[] SyncResponse = { 0xAC, 0xAF, 0xEF, 0xEE };
        private static readonly byte[] Conf = { 0xAD, 0xEF, 0xAC, 0xED };
        private static readonly byte[] ConfResponse = { 0xDE, 0xAD, 0xD0, 0xD0 };

        /// <summary>
        /// The bytes one answer report holds after the bootloader's confirmation header.
        /// </summary>
        private const int MaxAnswer = SimulatedHidDevice.DefaultReportLength - 9;

        private readonly Queue<byte[]> outgoing = new Queue<byte[]>();
        private readonly List<byte> received = new List<byte>();
        private byte[] firmware;
        private bool powered;
        private byte state;
        private byte status;
        private ushort nextBlock;

        /// <summary>
        /// A chip running the firmware of the given version.
        /// </summary>
        public BluetoothChip(string firmwareVersion)
        {
            firmware = Encoding.ASCII.GetBytes("bluetooth " + firmwareVersion + "\n");
        }

        /// <summary>
        /// The version its firmware image names, null without a valid image.
        /// </summary>
        public Version FirmwareVersion
        {
            get
            {
                Match match = Regex.Match(Encoding.ASCII.GetString(firmware), @"^bluetooth (\d+)\.(\d+)\.(\d+)");
                return match.Success
                    ? new Version(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value))
                    : null;
            }
        }

        /// <summary>
        /// Handles one Bluetooth command of the bootloader; the message bytes of the answer, or null
        /// for the commands the bootloader does not confirm.
        /// </summary>
        internal byte[] Command(BluetoothCommand command, byte[] message)
        {
            lock (outgoing)
            {
                switch (command)
                {
                    case BluetoothCommand.BLUETOOTH_COMMAND_POWEROFF:
                        powered = false;
                        outgoing.Clear();
                        return null;
                    case BluetoothCommand.BLUETOOTH_COMMAND_POWERON:
                        {
                            powered = true;
                            state = StateAppIdle;
                            Version version = FirmwareVersion ?? new Version(0, 0, 0);
                            outgoing.Enqueue(Indication(StartupIndication, new[] { (byte)version.Major, (byte)version.Minor, (byte)version.Build }));
                            outgoing.Enqueue(Indication(InitCompleteIndication, new byte[0]));
                        }
                        return null;
                    case BluetoothCommand.BLUETOOTH_COMMAND_GOINDFU:
                        if (powered)
                        {
                            EnterDfu();
                        }
                        return null;
                    case BluetoothCommand.BLUETOOTH_COMMAND_MSGREQ:
                        {
                            List<byte> answer = new List<byte>();
                            while (outgoing.Count > 0 && answer.Count + outgoing.Peek().Length <= MaxAnswer)
                            {
                                answer.AddRange(outgoing.Dequeue());
                            }
                            return answer.ToArray();
                        }
                    case BluetoothCommand.BLUETOOTH_COMMAND_SENDMESSAGE:
                        if (powered && message[0] == MessageBcsp && (message[2] & 0x0F) == BcspLinkEstablishment)
                        {
                            byte[] payload = new byte[4];
                            Array.Copy(message, 4, payload, 0, 4);
                            if (Same(payload, Sync))
                            {
                                outgoing.Enqueue(Bcsp(BcspLinkEstablishment, SyncResponse));
                            }
                            else if (Same(payload, Conf))
                            {
                                outgoing.Enqueue(Bcsp(BcspLinkEstablishment, ConfResponse));
                            }
                        }
                        return null;
                    case BluetoothCommand.BLUETOOTH_COMMAND_SENDRELIABLE:
                        return powered ? Bcsp(BcspDfu, Dfu(message)) : null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// One DFU request (request header at message byte 4, data after it); the result: status,
        /// reply length, reply.
        /// </summary>
        private byte[] Dfu(byte[] message)
        {
            byte request = message[5];
            ushort value = (ushort)(message[6] | message[7] << 8);
            ushort length = (ushort)(message[10] | message[11] << 8);
            byte[] reply;
            switch (request)
            {
                case DfuGetState:
                    reply = new[] { state };
                    break;
                case DfuClearStatus:
                    // The USB DFU class accepts DFU_CLRSTATUS only in dfuERROR. Here any state is
                    // cleared, and a running download starts over.
                    status = StatusOk;
                    EnterDfu();
                    reply = new byte[0];
                    break;
                case DfuGetStatus:
                    // no poll time: the next block may follow at once
                    reply = new byte[] { status, 0, 0, 0, state, 0 };
                    break;
                case DfuGetDevice:
                    reply = new byte[] { 0xFE, 0, 0x01, 0, 0x02, 0, 0x12, 0x0A, 0x01, 0, 0x01, 0x01 };
                    break;
                case DfuGetFunction:
                    reply = new byte[] { (byte)DownloadCapableAndManifest, 0, 0xE8, 0x03, (byte)TransferSize, 0 };
                    break;
                case DfuDownload:
                    Download(value, message, length);
                    reply = new byte[0];
                    break;
                default:
                    reply = new byte[0];
                    break;
            }
            byte[] result = new byte[4 + reply.Length];
            result[2] = (byte)reply.Length;
            reply.CopyTo(result, 4);
            return result;
        }

        /// <summary>
        /// Blocks arrive in order; the empty block ends the download and the received image
        /// becomes the firmware (manifestation).
        /// </summary>
        private void Download(ushort block, byte[] message, ushort length)
        {
            if (state != StateDfuIdle && state != StateDownloadIdle || block != nextBlock)
            {
                status = StatusAddressError;
                state = StateError;
                return;
            }
            nextBlock++;
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    received.Add(message[12 + i]);
                }
                state = StateDownloadIdle;
            }
            else
            {
                // Unlike the USB DFU class, the empty block leads straight to dfuIDLE without the
                // manifestation states. It is also taken in dfuIDLE, where the class stalls a
                // zero-length download.
                firmware = received.ToArray();
                received.Clear();
                state = StateDfuIdle;
            }
        }

        private void EnterDfu()
        {
            state = StateDfuIdle;
            nextBlock = 0;
            received.Clear();
        }

        private static byte[] Indication(byte opCode, byte[] payload)
        {
            byte[] message = new byte[4 + payload.Length];
            message[0] = MessageElroto;
            message[1] = PacketIndication;
            message[2] = opCode;
            message[3] = (byte)payload.Length;
            payload.CopyTo(message, 4);
            return message;
        }

        private static byte[] Bcsp(byte protocol, byte[] payload)
        {
            byte[] message = new byte[4 + payload.Length];
            message[0] = MessageBcsp;
            message[1] = 0x40;
            message[2] = (byte)(protocol | (payload.Length & 0x0F) << 4);
            message[3] = (byte)(payload.Length >> 4);
            payload.CopyTo(message, 4);
            return message;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            return a.Length == b.Length && !a.Where((x, i) => x != b[i]).Any();
        }
    }
}
