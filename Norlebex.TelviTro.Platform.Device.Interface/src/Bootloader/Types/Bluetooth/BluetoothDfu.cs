/*
 * Drives a firmware update, or a firmware version read, of a Bluetooth chip reached through a HID
 * device, using a heartbeat-driven state machine. UpdateInternal loops every 50 ms. Each pass
 * feeds a local heartbeat message to the current state's handler, asks the device for pending
 * messages and dispatches each message in the reply to the same handler, until a terminal state is
 * reached. The handlers power the chip off and on, run a BCSP link handshake and check the DFU
 * state, detaching and resetting once if needed. They then stream the file in blocks with DFU
 * download requests. Nested message classes are typed views over shared byte buffers that build
 * outgoing requests and parse replies, while fields such as the heartbeat count, the timers and
 * the rebooted flag carry state between handlers.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types.Bluetooth
{
    /// <summary>
    /// GetVersion and Update are the public entry points. One instance works one HID device, and
    /// both entry points lock the instance, so their runs on it never overlap.
    /// </summary>
    public class BluetoothDfu
    {
        #region AIHS

        /// <summary>
        /// Type byte at offset 0 of each message. Only ELROTO and BCSP are read from device
        /// replies. HEARTBEAT and ENTER_STATE are built locally to tell a handler that a tick
        /// passed or that its state was just entered.
        /// </summary>
        private enum BluetoothMessageType : byte
        {
            BLUETOOTH_MSG_NONE = 0x00,
            BLUETOOTH_MSG_ELROTO = 0x01,
            BLUETOOTH_MSG_BCSP = 0x02,
            BLUETOOTH_MSG_HEARTBEAT = 0x03,
            BLUETOOTH_MSG_ENTER_STATE = 0x04
        }

        /// <summary>
        /// Four-bit protocol id kept in the low nibble of byte 2 of a BCSP message, so values run 0
        /// to 15; LINK_ESTABLISHMENT is 1 and DFU is 12.
        /// </summary>
        private enum BluetoothBcspProtocol : byte
        {
            BT_BCSP_PROTOCOL_ACK = 0,
            BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT,
            BT_BCSP_PROTOCOL_BCCMD,
            BT_BCSP_PROTOCOL_HQ,
            BT_BCSP_PROTOCOL_DEVICE_MGT,
            BT_BCSP_PROTOCOL_HCI_CMD,
            BT_BCSP_PROTOCOL_HCI_ACL,
            BT_BCSP_PROTOCOL_HCI_SCO,
            BT_BCSP_PROTOCOL_L2CAP,
            BT_BCSP_PROTOCOL_RFCOMM,
            BT_BCSP_PROTOCOL_SDP,
            BT_BCSP_PROTOCOL_RESERVED1,
            BT_BCSP_PROTOCOL_DFU,
            BT_BCSP_PROTOCOL_VM,
            BT_BCSP_PROTOCOL_UNUSED,
            BT_BCSP_PROTOCOL_RESERVED2

        }

        /// <summary>
        /// Opcode read from byte 2 of an ELROTO indication. Values count up from 0x0E, so
        /// STARTUP_IND is 0x15 and INIT_COMPLETE_IND is 0x1E; MIN_IND_ID and MAX_IND_ID only alias
        /// the first and last entries.
        /// </summary>
        private enum BCIndicationOpCode : byte
        {
            MIN_IND_ID = MONO_STREAM_DISC_IND,
            MONO_STREAM_DISC_IND = 0x0E,
            MONO_STREAM_CONN_IND,
            STEREO_STREAM_DISC_IND,
            STEREO_STREAM_CONN_IND,
            CALL_DISC_IND,
            CALL_CONN_IND,
            RING_IND,
            STARTUP_IND,
            POWER_DOWN_COMPLETE_IND,
            SBC_CODEC_IND,
            HFP_PROFILE_IND,
            HSP_PROFILE_IND,
            A2DP_PROFILE_IND,
            AG_HS_MODE_IND,
            PIN_UPDATE_SUCCESS_IND,
            PIN_UPDATE_FAIL_IND,
            INIT_COMPLETE_IND,
            START_PAIRING_IND,
            STOP_PAIRING_IND,
            HFP_DISCONNECT_IND,
            HSP_DISCONNECT_IND,
            A2DP_DISCONNECT_IND,
            AUDIO_CONNECT_IND,
            AUDIO_DISCONNECT_IND,
            BLUECORE_IS_AWAKE_IND,
            BC_TICK_IND,
            MNF_DUT_MODE_IND,
            MNF_DEL_KEYS_IND,
            MNF_RSSI_IND,
            MNF_AG_SELECT_IND,
            MNF_ERROR_IND,
            DIAL_IND,
            ARM_IS_ASLEEP_IND,
            MAX_IND_ID = ARM_IS_ASLEEP_IND
        }

        /// <summary>
        /// Packet type read from byte 1 of an ELROTO message; StatePowerOn accepts only
        /// BC_PKT_TYPE_IND, which is 2.
        /// </summary>
        private enum BCPacketType : byte
        {
            BC_PKT_TYPE_REQ = 0x01,
            BC_PKT_TYPE_IND,
            BC_PKT_TYPE_CFM,
            BC_PKT_TYPE_RST,
            BC_PKT_TYPE_IRQ,

        }

        /// <summary>
        /// Bit flags in the 16-bit attribute field of a GetFunc reply. Only DOWNLOAD_CAPABLE is
        /// checked, and StateEnsureDfuIdle throws when it is clear.
        /// </summary>
        [Flags]
        private enum BluetoothDfuAttribute
        {
            BT_DFU_ATTRIBUTE_DOWNLOAD_CAPABLE = (1 << 0),           /* Able to download the device */  
	        BT_DFU_ATTRIBUTE_UPLOAD_CAPABLE = (1 << 1),         /* Able to upload from the device */
        	BT_DFU_ATTRIBUTE_MANIFEST = (1 << 2),                   /* Able to apply downloaded image without reboot */
        }

        /// <summary>
        /// Request code written to byte 1 of a DFU request; each Dfu* helper method near the end of
        /// the class sends one of them.
        /// </summary>
        private enum BluetoothDfuCommand
        {
            BT_DFU_REQUEST_DFU_DETACH = 0,
            BT_DFU_REQUEST_DFU_DOWNLOAD = 1,
            BT_DFU_REQUEST_DFU_UPLOAD = 2,
            BT_DFU_REQUEST_DFU_GETSTATUS = 3,
            BT_DFU_REQUEST_DFU_CLRSTATUS = 4,
            BT_DFU_REQUEST_DFU_GETSTATE = 5,
            BT_DFU_REQUEST_DFU_ABORT = 6,
            BT_DFU_REQUEST_DFU_RESET = 7,
            BT_DFU_REQUEST_DFU_GETDEVICE = 8,
            BT_DFU_REQUEST_DFU_GETFUNC = 9,

        }

        /// <summary>
        /// Device DFU state reported in GetState and GetStatus replies. The download loop accepts
        /// only DFU_IDLE and DFU_DNLOAD_IDLE, and StateEnsureDfuIdle clears the status once when it
        /// sees DFU_ERROR.
        /// </summary>
        private enum BluetoothDfuState
        {
            BLUETOOTH_DFU_STATE_APP_IDLE = 0,
            BLUETOOTH_DFU_STATE_APP_DETACH = 1,
            BLUETOOTH_DFU_STATE_DFU_IDLE = 2,
            BLUETOOTH_DFU_STATE_DFU_DNLOAD_SYNC = 3,
            BLUETOOTH_DFU_STATE_DFU_DNBUSY = 4,
            BLUETOOTH_DFU_STATE_DFU_DNLOAD_IDLE = 5,
            BLUETOOTH_DFU_STATE_DFU_MANIFEST_SYNC = 6,
            BLUETOOTH_DFU_STATE_DFU_MANIFEST = 7,
            BLUETOOTH_DFU_STATE_DFU_MANIFEST_WAIT_RESET = 8,
            BLUETOOTH_DFU_STATE_DFU_UPLOAD_IDLE = 9,
            BLUETOOTH_DFU_STATE_DFU_ERROR = 10
        }

        /// <summary>
        /// Status byte of a GetStatus reply, numbered from 0; any value other than OK aborts the
        /// download with an exception.
        /// </summary>
        private enum BluetoothDfuStatus
        {
            BLUETOOTH_DFU_STATUS_OK,
            BLUETOOTH_DFU_STATUS_ERR_TARGET,
            BLUETOOTH_DFU_STATUS_ERR_FILE,
            BLUETOOTH_DFU_STATUS_ERR_WRITE,
            BLUETOOTH_DFU_STATUS_ERR_ERASE,
            BLUETOOTH_DFU_STATUS_ERR_CHECK_ERASED,
            BLUETOOTH_DFU_STATUS_ERR_PROG,
            BLUETOOTH_DFU_STATUS_ERR_VERIFY,
            BLUETOOTH_DFU_STATUS_ERR_ADDRESS,
            BLUETOOTH_DFU_STATUS_ERR_NOT_DONE,
            BLUETOOTH_DFU_STATUS_ERR_FIRMWARE,
            BLUETOOTH_DFU_STATUS_ERR_VENDOR,
            BLUETOOTH_DFU_STATUS_ERR_USBR,
            BLUETOOTH_DFU_STATUS_ERR_POR,
            BLUETOOTH_DFU_STATUS_ERR_UNKNOWN,
            BLUETOOTH_DFU_STATUS_ERR_STALLED_PKT
        }

        /// <summary>
        /// Typed view over a byte array starting at a movable offset. Several views can share one
        /// array, so a write through one is seen by all. Accessors are little-endian and do no
        /// range checks of their own, so a field past the end throws IndexOutOfRangeException from
        /// the array.
        /// </summary>
        protected abstract class BaseMessage
        {
            private int offset;
            private byte[] data;


            public BaseMessage(byte[] data, int offset)
            {
                this.data = data;
                this.offset = offset;
            }

            public byte[] Data
            {
                get { return data; }
            }

            protected int Offset
            {
                get { return offset; }
                set { offset = value; }
            }

            /// <summary>
            /// Field positions o are relative to the view's offset, not to the start of the array.
            /// </summary>
            protected byte GetInt8U(int o)
            {
                return data[offset + o];
            }

            /// <summary>
            /// Low byte first: bytes 0x34 then 0x12 give 0x1234.
            /// </summary>
            protected UInt16 GetInt16U(int o)
            {
                unchecked
                {
                    return (UInt16) (data[offset + o] | (data[offset + o + 1] << 8));
                }
            }

            protected UInt32 GetInt32U(int o)
            {
                return (UInt32) (data[offset + o] | (data[offset + o + 1] << 8) | (data[offset + o + 2] << 16) |
                                 (data[offset + o + 3] << 24));
            }

            protected void SetInt8U(int o, byte value)
            {
                data[offset + o] = value;
            }

            /// <summary>
            /// Writes the low byte then the high byte, the inverse of GetInt16U.
            /// </summary>
            protected void SetInt16U(int o, UInt16 value)
            {
                unchecked
                {
                    data[offset + o] = (byte) value;
                    data[offset + o + 1] = (byte) (value >> 8);
                }
            }

            protected void SetInt32U(int o, UInt32 value)
            {
                unchecked
                {
                    data[offset + o] = (byte) value;
                    data[offset + o + 1] = (byte) (value >> 8);
                    data[offset + o + 2] = (byte) (value >> 16);
                    data[offset + o + 3] = (byte) (value >> 24);
                }
            }
        }

        /// <summary>
        /// One device message. Byte 0 holds the type and byte 1 the packet type or flags. Byte 2
        /// holds the indication opcode, or for BCSP the protocol nibble plus a length nibble, and
        /// byte 3 holds the length. The payload starts at byte 4, and one instance can step through
        /// several messages packed in one buffer.
        /// </summary>
        private class Message : BaseMessage
        {
            public const int HeaderLength = 4;

            public Message(BluetoothMessageType type) : this(type, 0)
            {
            }

            /// <summary>
            /// Allocates a fresh buffer of the 4-byte header plus the payload. Type must be set
            /// before PayloadLength because the length setter picks its layout from the type. For
            /// HEARTBEAT and ENTER_STATE the setter writes nothing, so those messages stay
            /// header-only.
            /// </summary>
            public Message(BluetoothMessageType type, int payloadLength) : base(new byte[4 + payloadLength], 0)
            {
                Type = type;
                PayloadLength = payloadLength;
            }

            public Message(byte[] data) : this(data, 0)
            {
            }

            public Message(byte[] data, int offset) : base(data, offset)
            {
            }

            public BluetoothMessageType Type
            {
                get { return (BluetoothMessageType) GetInt8U(0); }
                private set { SetInt8U(0, (byte) value); }
            }

            public BCPacketType PackeyType
            {
                get { return (BCPacketType) GetInt8U(1); }
            }

            public BCIndicationOpCode IndicationOpCode
            {
                get { return (BCIndicationOpCode) GetInt8U(2); }
            }

            /// <summary>
            /// Bit 0x40 of byte 1; the setter keeps the other bits of that byte.
            /// </summary>
            public bool CrcPresent
            {
                get { return (GetInt8U(1) & 0x40) == 0x40; }
                set
                {
                    if (value)
                        SetInt8U(1, (byte) (GetInt8U(1) | 0x40));
                    else
                        SetInt8U(1, (byte) (GetInt8U(1) & ~0x40));
                }
            }

            /// <summary>
            /// Bit 0x80 of byte 1; SendDfuMsg sets it together with CrcPresent, while SendBcspMsg
            /// sets only CrcPresent.
            /// </summary>
            public bool Reliable
            {
                get { return (GetInt8U(1) & 0x80) == 0x80; }
                set
                {
                    if (value)
                        SetInt8U(1, (byte) (GetInt8U(1) | 0x80));
                    else
                        SetInt8U(1, (byte) (GetInt8U(1) & ~0x80));
                }
            }

            /// <summary>
            /// Reading throws for anything but a BCSP message; writing does not check the type. The
            /// setter keeps the high nibble, which holds the low four bits of the payload length,
            /// so it can be called after the length is set without disturbing it.
            /// </summary>
            public BluetoothBcspProtocol ProtocolIndentifier
            {
                get
                {
                    if (Type != BluetoothMessageType.BLUETOOTH_MSG_BCSP)
                        throw new BluetoothException("DFU::getProtocolIdentifier: Invalid msg type");
                    return (BluetoothBcspProtocol) (GetInt8U(2) & 0x0F);
                }
                set { SetInt8U(2, (byte) ((GetInt8U(2) & 0xF0) | ((byte) value & 0x0F))); }
            }

            /// <summary>
            /// ELROTO uses byte 3 as the whole length, 0 to 255. BCSP splits a 12-bit length: the
            /// low nibble sits in the high half of byte 2 and the high eight bits in byte 3.
            /// Example: 300 (0x12C) is stored as 0xC in the top of byte 2 and 0x12 in byte 3, and
            /// read back as (0x12 &lt;&lt; 4) | 0xC. The getter throws for other types.
            /// </summary>
            public int PayloadLength
            {
                get
                {
                    switch (Type)
                    {
                        case BluetoothMessageType.BLUETOOTH_MSG_ELROTO:
                            return GetInt8U(3);
                        case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                            return (GetInt8U(3) << 4) | (GetInt8U(2) >> 4);
                        default:
                            throw new BluetoothException("DFU::getPayloadLength: Invalid msg type");
                    }
                }
                private set
                {
                    switch (Type)
                    {
                        case BluetoothMessageType.BLUETOOTH_MSG_ELROTO:
                            SetInt8U(3, (byte) value);
                            break;
                        case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                            SetInt8U(2, (byte) ((GetInt8U(2) & 0x0F) | (((byte) value & 0x0F) << 4)));
                            SetInt8U(3, (byte) (value >> 4));
                            break;
                    }
                }
            }

            /// <summary>
            /// Views over the payload that share this message's buffer and begin 4 bytes past the
            /// current offset.
            /// </summary>
            public DfuResultMessage DfuResultMessage
            {
                get { return new DfuResultMessage(Data, 4 + Offset); }
            }

            public DfuRequestMessage DfuRequestMessage
            {
                get { return new DfuRequestMessage(Data, 4 + Offset); }
            }

            /// <summary>
            /// Moves to the next message in the same buffer. The step size comes from the current
            /// header, so it must still describe the message being left.
            /// </summary>
            public void NextMessage()
            {
                Offset += 4 + PayloadLength;
            }

            /// <summary>
            /// Compares only the first value.Length payload bytes, with no check against
            /// PayloadLength.
            /// </summary>
            public bool VerifyPayload(byte[] value)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (GetInt8U(4 + i) != value[i])
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Copies PayloadLength bytes, so value must be at least that long.
            /// </summary>
            public void SetPayload(byte[] value)
            {
                Array.Copy(value, 0, Data, 4 + Offset, PayloadLength);
            }

            public byte[] GetPayload()
            {
                byte[] result = new byte[PayloadLength];
                Array.Copy(Data, 4 + Offset, result, 0, result.Length);
                return result;
            }
        }

        /// <summary>
        /// DFU request header inside a BCSP payload. The request type sits at byte 0 and the
        /// command at byte 1, followed by 16-bit Value, Index and Length at bytes 2, 4 and 6. Any
        /// data starts at byte 8.
        /// </summary>
        private class DfuRequestMessage : BaseMessage
        {
            public const int HeaderLength = 8;

            public DfuRequestMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public byte RequestType
            {
                get { return GetInt8U(0); }
                set { SetInt8U(0, value); }
            }

            public BluetoothDfuCommand Request
            {
                get { return (BluetoothDfuCommand) GetInt8U(1); }
                set { SetInt8U(1, (byte) value); }
            }

            public UInt16 Value
            {
                get { return GetInt16U(2); }
                set { SetInt16U(2, value); }
            }

            public UInt16 Index
            {
                get { return GetInt16U(4); }
                set { SetInt16U(4, value); }
            }

            public UInt16 Length
            {
                get { return GetInt16U(6); }
                set { SetInt16U(6, value); }
            }

            /// <summary>
            /// Copies Length bytes, so Length must be set before this call, as SendDfuMsg does.
            /// </summary>
            public void SetPayload(byte[] value)
            {
                Array.Copy(value, 0, Data, 8 + Offset, Length);
            }
        }

        /// <summary>
        /// DFU reply inside a BCSP payload: a 16-bit status at byte 0, a 16-bit reply length at
        /// byte 2, and command-specific fields from byte 4. The typed result properties reuse the
        /// same offset, so their field positions count from the status byte.
        /// </summary>
        private class DfuResultMessage : BaseMessage
        {
            public const int HeaderLength = 4;

            public DfuResultMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public UInt16 Status
            {
                get { return GetInt16U(0); }
                set { SetInt16U(0, value); }
            }

            public UInt16 ReplyLength
            {
                get { return GetInt16U(2); }
                set { SetInt16U(2, value); }
            }

            public DfuGetStateResultMessage DfuGetStateResultMessage
            {
                get { return new DfuGetStateResultMessage(Data, Offset); }
            }

            public DfuGetDeviceResultMessage DfuGetDeviceResultMessage
            {
                get { return new DfuGetDeviceResultMessage(Data, Offset); }
            }

            public DfuGetStatusResultMessage DfuGetStatusResultMessage
            {
                get { return new DfuGetStatusResultMessage(Data, Offset); }
            }

            public DfuGetFuncResultMessage DfuGetFuncResultMessage
            {
                get { return new DfuGetFuncResultMessage(Data, Offset); }
            }
        }

        /// <summary>
        /// The state is at byte 4, the single reply byte that DfuGetState asks for.
        /// </summary>
        private class DfuGetStateResultMessage : DfuResultMessage
        {
            public DfuGetStateResultMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public BluetoothDfuState State
            {
                get { return (BluetoothDfuState) GetInt8U(4); }
                set { SetInt8U(4, (byte) value); }
            }
        }

        /// <summary>
        /// Six 16-bit fields at bytes 4 to 15, matching the 12 reply bytes that DfuGetDevice asks
        /// for.
        /// </summary>
        private class DfuGetDeviceResultMessage : DfuResultMessage
        {
            public DfuGetDeviceResultMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public UInt16 DeviceClass
            {
                get { return GetInt16U(4); }
                set { SetInt16U(4, value); }
            }

            public UInt16 DeviceSubClass
            {
                get { return GetInt16U(6); }
                set { SetInt16U(6, value); }
            }

            public UInt16 DeviceProtocol
            {
                get { return GetInt16U(8); }
                set { SetInt16U(8, value); }
            }

            public UInt16 Vendor
            {
                get { return GetInt16U(10); }
                set { SetInt16U(10, value); }
            }

            public UInt16 Product
            {
                get { return GetInt16U(12); }
                set { SetInt16U(12, value); }
            }

            public UInt16 Device
            {
                get { return GetInt16U(14); }
                set { SetInt16U(14, value); }
            }
        }

        /// <summary>
        /// Three 16-bit fields at bytes 4 to 9, matching the 6 reply bytes that DfuGetFunc asks
        /// for. TransferSize caps the block size in StateDfu, and DetachTimeout is passed back to
        /// DfuDetach.
        /// </summary>
        private class DfuGetFuncResultMessage : DfuResultMessage
        {
            public DfuGetFuncResultMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public BluetoothDfuAttribute Attributes
            {
                get { return (BluetoothDfuAttribute) GetInt16U(4); }
                set { SetInt16U(4, (UInt16) value); }
            }

            public UInt16 DetachTimeout
            {
                get { return GetInt16U(6); }
                set { SetInt16U(6, value); }
            }

            public UInt16 TransferSize
            {
                get { return GetInt16U(8); }
                set { SetInt16U(8, value); }
            }
        }

        /// <summary>
        /// Status byte, 24-bit poll time, state and index at bytes 4 to 9, the 6 reply bytes that
        /// DfuGetStatus asks for.
        /// </summary>
        private class DfuGetStatusResultMessage : DfuResultMessage
        {
            public DfuGetStatusResultMessage(byte[] data, int offset) : base(data, offset)
            {
            }

            public BluetoothDfuStatus DfuStatus
            {
                get { return (BluetoothDfuStatus) GetInt8U(4); }
                set { SetInt8U(4, (byte) value); }
            }

            /// <summary>
            /// Three little-endian bytes from 5 to 7. Bytes 0x10, 0x27, 0x00 give 10000, which
            /// StateDfu treats as milliseconds to wait before the next block.
            /// </summary>
            public UInt32 PollTime
            {
                get { return (UInt32) (GetInt8U(7) << 16 | GetInt8U(6) << 8 | GetInt8U(5)); }
            }

            public BluetoothDfuState State
            {
                get { return (BluetoothDfuState) GetInt8U(8); }
                set { SetInt8U(8, (byte) value); }
            }

            public byte Index
            {
                get { return GetInt8U(9); }
                set { SetInt8U(9, value); }
            }
        }

        #endregion

        /// <summary>
        /// States of the local state machine. Every value below DFU_STATE_POWEROFF is terminal:
        /// UpdateInternal leaves its loop as soon as one is reached and maps it to a DfuError.
        /// </summary>
        private enum DfuState
        {
            DFU_STATE_NONE = 0,
            DFU_STATE_END,
            DFU_STATE_ERROR,
            DFU_STATE_LINK_SETUP_ERROR,
            DFU_STATE_LINK_ENTER_DFU_ERROR,

            DFU_STATE_POWEROFF, // Start

            DFU_STATE_POWERON,
            DFU_STATE_LINK_SHY,
            DFU_STATE_LINK_CURIOUS,
            DFU_STATE_LINK_GARRULOUS,
            DFU_STATE_ENSURE_DFU_IDLE,
            DFU_STATE_DFU,

            DFU_STATE_POWERON_GETVERSION,
            DFU_STATE_FINISHING
        }

        /// <summary>
        /// Result of one UpdateInternal run; the public methods turn anything but OK into a
        /// BluetoothException.
        /// </summary>
        private enum DfuError
        {
            DFU_ERROR_OK, // No error
            DFU_ERROR_CANNOT_ESTABLISH_LINK,
            DFU_ERROR_CANNOT_ENTER_DEVICE_UPGRADE,
            DFU_ERROR_CANNOT_UPDATE
        }

        /// <summary>
        /// Sleep per loop pass, and the unit in which all timers count.
        /// </summary>
        private const Int32 DfuHeartbeatMs = 50;
        /// <summary>
        /// Milliseconds without a Conf message after which StateLinkGarrulous treats the link as
        /// settled and moves on.
        /// </summary>
        private const Int32 GarrulousTimeout = 2500;
        private const UInt32 FailOffset = 3000000;

        /// <summary>
        /// Four-byte link establishment payloads. StateLinkShy sends SyncMessage until
        /// SyncRespMessage comes back, then StateLinkCurious sends ConfMessage until
        /// ConfRespMessage comes back. The handlers also answer a received Sync with
        /// SyncRespMessage and a received Conf with ConfRespMessage.
        /// </summary>
        private static readonly byte[] SyncMessage = {0xDA, 0xDC, 0xED, 0xED};
        private static readonly byte[] SyncRespMessage = {0xAC, 0xAF, 0xEF, 0xEE};
        private static readonly byte[] ConfMessage = {0xAD, 0xEF, 0xAC, 0xED};
        private static readonly byte[] ConfRespMessage = {0xDE, 0xAD, 0xD0, 0xD0};

        /// <summary>
        /// Header-only local events shared by every instance; after construction they are only
        /// read.
        /// </summary>
        private static readonly Message heartbeatMessage = new Message(BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT);
        private static readonly Message enterMessage = new Message(BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE);

        private HidDevice hidDevice;
        /// <summary>
        /// Optional progress callback; null turns reporting off.
        /// </summary>
        private DfuDownloadProgress progress;
        /// <summary>
        /// True while GetVersion runs. It makes StatePowerOn stop at the startup indication instead
        /// of going on to the link handshake.
        /// </summary>
        private bool modeGetVersion;
        /// <summary>
        /// Number of loop passes since UpdateInternal started; each timer stores the heartbeat at
        /// which it expires.
        /// </summary>
        private UInt32 heartBeat;
        private DfuState state;
        /// <summary>
        /// Per-state deadline that each state's entry code rearms; UInt32.MaxValue means stopped.
        /// </summary>
        private UInt32 genricTimer;
        /// <summary>
        /// Resend interval for Sync and Conf messages during the handshake.
        /// </summary>
        private UInt32 syncTimer;
        /// <summary>
        /// Paces the ten 500 ms finishing steps after the last block.
        /// </summary>
        private UInt32 finishingTimer;
        /// <summary>
        /// Set after one detach and reset and cleared on entering POWEROFF. It moves connect
        /// progress from 10..50 % to 60..100 %, and a second pass that still finds the device not
        /// idle ends in LINK_ENTER_DFU_ERROR.
        /// </summary>
        private bool rebooted;
        /// <summary>
        /// STARTUP_IND payload captured in version mode.
        /// </summary>
        private byte[] version;

        /// <summary>
        /// Block number sent as the Value of each download request, reset to 0 when DFU is entered.
        /// </summary>
        private UInt16 blockId;
        /// <summary>
        /// Finishing steps done so far, 0 to 10; times 10 it gives the finishing percent.
        /// </summary>
        private UInt16 finishingValue;
        /// <summary>
        /// Block size, the smaller of the device's TransferSize and what fits in one output report.
        /// </summary>
        private UInt16 maxPacketSize;
        /// <summary>
        /// Open only during Update; the using block there disposes it when UpdateInternal returns.
        /// </summary>
        private FileStream firmwareStream;
        private int firmwareLength;
        /// <summary>
        /// Bytes of the file already read and sent.
        /// </summary>
        private int firmwarePosition;

        /// <summary>
        /// Only stores its arguments; no device traffic happens until GetVersion or Update.
        /// </summary>
        public BluetoothDfu(HidDevice hidDevice, DfuDownloadProgress progress = null)
        {
            this.hidDevice = hidDevice;
            this.progress = progress;
        }

        /// <summary>
        /// Runs the state machine in version mode and packs the first three bytes of the startup
        /// payload, high byte first. A payload of 1, 2, 3 gives 0x010203, and a payload shorter
        /// than three bytes makes the indexing throw.
        /// </summary>
        public UInt32 GetVersion()
        {
            lock (this)
            {
                modeGetVersion = true;
                // Cleared before each run; StatePowerOn fills it from the startup indication.
                version = null;
                DfuError result = UpdateInternal();
                if (result != DfuError.DFU_ERROR_OK)
                    throw new BluetoothException(String.Format(CultureInfo.InvariantCulture,
                        "Update failed. State = {0}", result));
                return (UInt32) ((version[0] << 16) | (version[1] << 8) | version[2]);
            }
        }

        /// <summary>
        /// Runs the full update with the file open for reading. The length is cast to Int32, so the
        /// file must be under 2 GiB. The using statement assigns the stream field, which StateDfu
        /// reads from while UpdateInternal runs.
        /// </summary>
        public void Update(FileInfo file)
        {
            lock (this)
            {
                modeGetVersion = false;
                firmwareLength = (Int32) file.Length;
                using (firmwareStream = file.OpenRead())
                {
                    DfuError result = UpdateInternal();
                    if (result != DfuError.DFU_ERROR_OK)
                        throw new BluetoothException(String.Format(CultureInfo.InvariantCulture,
                            "Update failed. State = {0}", result));
                }
            }
        }

        /// <summary>
        /// UInt32.MaxValue marks a stopped timer, which TimerElapsed never reports as elapsed.
        /// </summary>
        private static void TimerClear(ref UInt32 timer)
        {
            timer = UInt32.MaxValue;
        }

        /// <summary>
        /// Converts milliseconds to heartbeats, rounding down and adding one. 500 ms gives 11 beats
        /// and 0 ms gives 1, so a zero delay fires on the next heartbeat rather than the current
        /// one.
        /// </summary>
        private void TimerSet(ref UInt32 timer, UInt32 ms)
        {
            UInt32 count = (ms / DfuHeartbeatMs) + 1;
            if (count < 1)
                count = 1;
            timer = heartBeat + count;
        }

        /// <summary>
        /// Elapsed once the heartbeat count has reached the stored expiry.
        /// </summary>
        private bool TimerElapsed(ref UInt32 timer)
        {
            if (timer == UInt32.MaxValue)
                return false;
            return heartBeat >= timer;
        }


        /// <summary>
        /// Handlers run inside each pass, including synchronous DFU round trips, so one pass can
        /// take far longer than 50 ms; timers count passes, not wall time. On leaving the loop the
        /// chip is powered off and the terminal state is mapped to a DfuError. NONE and ERROR both
        /// map to CANNOT_UPDATE.
        /// </summary>
        private DfuError UpdateInternal()
        {
            heartBeat = 0;
            // Entering POWEROFF runs its entry code at once, before the first heartbeat.
            SetNextState(DfuState.DFU_STATE_POWEROFF);
            while (true)
            {
                HandleMessage(heartbeatMessage);
                SendBluetoothMsgReqCommand();
                AnalyseMessages();
                // Checked after the message request and reply, so a terminal state reached during
                // the heartbeat still costs one more report read.
                if (state < DfuState.DFU_STATE_POWEROFF)
                {
                    break;
                }
                Thread.Sleep(DfuHeartbeatMs);
                heartBeat++;
            }
            SendBluetoothPoweroffCommand();
            switch (state)
            {
                case DfuState.DFU_STATE_END:
                    return DfuError.DFU_ERROR_OK;
                case DfuState.DFU_STATE_LINK_SETUP_ERROR:
                    return DfuError.DFU_ERROR_CANNOT_ESTABLISH_LINK;
                case DfuState.DFU_STATE_LINK_ENTER_DFU_ERROR:
                    return DfuError.DFU_ERROR_CANNOT_ENTER_DEVICE_UPGRADE;
                default:
                    return DfuError.DFU_ERROR_CANNOT_UPDATE;
            }
        }


        /// <summary>
        /// Entry actions run synchronously inside this call and may call SetNextState again, so
        /// transitions can chain; StateFinishing's entry goes straight on to END. Code after the
        /// call in the caller still runs, now under the new state.
        /// </summary>
        private void SetNextState(DfuState newState)
        {
            state = newState;
            HandleMessage(enterMessage);
        }

        /// <summary>
        /// Reads exactly one HID report and dispatches its messages in order. HandleMessage looks
        /// up the state for each message, so messages after a transition go to the new state's
        /// handler.
        /// </summary>
        private void AnalyseMessages()
        {
            BluetoothCfm bluetoothCfm = new BluetoothCfm(hidDevice.Read());
            if (!bluetoothCfm.IsValid)
                throw new BluetoothException("DFU::analyseMessages Invalid reply");
            Message message = new Message(bluetoothCfm.GetReportData(), BluetoothCfm.MessageOffset);
            // One reply report may hold several messages back to back. The walk stops at the first
            // type that is neither ELROTO nor BCSP, which includes a zero NONE byte after the
            // last message.
            while (message.Type == BluetoothMessageType.BLUETOOTH_MSG_ELROTO ||
                   message.Type == BluetoothMessageType.BLUETOOTH_MSG_BCSP)
            {
                HandleMessage(message);
                message.NextMessage();
            }
        }


        private void UpdateProgress(DfuProgress prog, UInt32 current)
        {
            if (progress != null)
                progress(prog, current);
        }

        /// <summary>
        /// Routes by the current state field; states without a case, such as the terminal ones,
        /// ignore the message.
        /// </summary>
        private void HandleMessage(Message msg)
        {
            switch (state)
            {
                case DfuState.DFU_STATE_POWEROFF:
                    StatePowerOff(msg);
                    break;
                case DfuState.DFU_STATE_POWERON:
                    StatePowerOn(msg);
                    break;
                case DfuState.DFU_STATE_LINK_SHY:
                    StateLinkShy(msg);
                    break;
                case DfuState.DFU_STATE_LINK_CURIOUS:
                    StateLinkCurious(msg);
                    break;
                case DfuState.DFU_STATE_LINK_GARRULOUS:
                    StateLinkGarrulous(msg);
                    break;
                case DfuState.DFU_STATE_ENSURE_DFU_IDLE:
                    StateEnsureDfuIdle(msg);
                    break;
                case DfuState.DFU_STATE_DFU:
                    StateDfu(msg);
                    break;
                case DfuState.DFU_STATE_FINISHING:
                    StateFinishing(msg);
                    break;
            }
        }

        /// <summary>
        /// Entry reports 0 % connecting, powers the chip off, sets the channels to 0, clears
        /// rebooted and arms a 500 ms wait, which is 11 heartbeats before POWERON. Any ELROTO or
        /// BCSP message arriving in this state throws.
        /// </summary>
        private void StatePowerOff(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 0);
                    TimerSet(ref genricTimer, 500);
                    SendBluetoothPoweroffCommand();
                    SendBluetoothSetChannels(0);
                    rebooted = false;
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_POWERON);
                    break;
                default:
                    throw new BluetoothException("Invalid msg");
            }
        }

        /// <summary>
        /// Entry arms a 3 s deadline that leads to LINK_SETUP_ERROR, powers the chip on and sets
        /// the channels. Each ELROTO indication restarts the deadline.
        /// </summary>
        private void StatePowerOn(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    if (rebooted)
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 60);
                    else
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 10);
                    TimerSet(ref genricTimer, 3000);
                    SendBluetoothPoweronCommand();
                    SendBluetoothSetChannels(4098);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_LINK_SETUP_ERROR);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_ELROTO:
                    TimerSet(ref genricTimer, 3000);
                    if (msg.PackeyType != BCPacketType.BC_PKT_TYPE_IND)
                        throw new BluetoothException("DFU::statePowerOn: Invalid packet type");
                    // Version mode ends the run with the startup payload. Update mode waits for
                    // INIT_COMPLETE_IND, orders the chip into DFU and starts the handshake. Other
                    // indication opcodes only restart the deadline.
                    if (modeGetVersion)
                    {
                        if (msg.IndicationOpCode == BCIndicationOpCode.STARTUP_IND)
                        {
                            version = msg.GetPayload();
                            SetNextState(DfuState.DFU_STATE_END);
                        }
                    }
                    else
                    {
                        if (msg.IndicationOpCode == BCIndicationOpCode.INIT_COMPLETE_IND)
                        {
                            SendBluetoothGoInDfuCommand();
                            SetNextState(DfuState.DFU_STATE_LINK_SHY);
                        }
                    }
                    break;
                // A BCSP message means the chip already speaks BCSP, so in update mode the link
                // handshake starts straight away.
                case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                    if (!modeGetVersion)
                        SetNextState(DfuState.DFU_STATE_LINK_SHY);
                    break;
                default:
                    throw new BluetoothException("Invalid msg");
            }
        }

        /// <summary>
        /// First handshake step, sending SyncMessage at once and every second under a 5 s overall
        /// deadline. A SyncRespMessage moves on to CURIOUS. ELROTO messages are ignored here, and
        /// any BCSP protocol other than link establishment throws.
        /// </summary>
        private void StateLinkShy(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    if (rebooted)
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 70);
                    else
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 20);
                    TimerSet(ref genricTimer, 5000);
                    TimerSet(ref syncTimer, 1000);
                    SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT, SyncMessage);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_LINK_SETUP_ERROR);
                    if (TimerElapsed(ref syncTimer))
                    {
                        SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT, SyncMessage);
                        TimerSet(ref syncTimer, 1000);
                    }
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                    switch (msg.ProtocolIndentifier)
                    {
                        case BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT:
                            if (msg.VerifyPayload(SyncMessage))
                                SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT,
                                            SyncRespMessage);
                            if (msg.VerifyPayload(SyncRespMessage))
                                SetNextState(DfuState.DFU_STATE_LINK_CURIOUS);
                            break;
                        default:
                            throw new BluetoothException(
                                "DFU::stateLinkShy: Invalid protocol identifier");
                    }
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_ELROTO:
                    break;
                default:
                    throw new BluetoothException("DFU::stateLinkShy: Invalid msg");
            }
        }

        /// <summary>
        /// Second handshake step, sending ConfMessage at once and every second. It keeps answering
        /// late Sync messages and moves on to GARRULOUS on ConfRespMessage. Any link establishment
        /// message resets the deadline to 3 s, replacing the 5 s set on entry.
        /// </summary>
        private void StateLinkCurious(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    if (rebooted)
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 80);
                    else
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 30);
                    TimerSet(ref genricTimer, 5000);
                    TimerSet(ref syncTimer, 1000);
                    SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT, ConfMessage);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_LINK_SETUP_ERROR);
                    if (TimerElapsed(ref syncTimer))
                    {
                        SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT, ConfMessage);
                        TimerSet(ref syncTimer, 1000);
                    }
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                    switch (msg.ProtocolIndentifier)
                    {
                        case BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT:
                            TimerSet(ref genricTimer, 3000);
                            if (msg.VerifyPayload(SyncMessage))
                                SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT,
                                            SyncRespMessage);
                            if (msg.VerifyPayload(ConfMessage))
                                SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT,
                                            ConfRespMessage);
                            if (msg.VerifyPayload(ConfRespMessage))
                                SetNextState(DfuState.DFU_STATE_LINK_GARRULOUS);
                            break;
                        default:
                            throw new BluetoothException(
                                "DFU::stateLinkCurious: Invalid protocol identifier");
                    }
                    break;
                default:
                    throw new BluetoothException("DFU::stateLinkCurious: Invalid msg");
            }
        }

        /// <summary>
        /// Waits for the link to go quiet. Each received Conf is answered and restarts the 2.5 s
        /// timer, and only once 2.5 s pass without one does the machine move to ENSURE_DFU_IDLE.
        /// ELROTO messages throw here.
        /// </summary>
        private void StateLinkGarrulous(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    if (rebooted)
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 90);
                    else
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 40);
                    TimerSet(ref genricTimer, GarrulousTimeout);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_ENSURE_DFU_IDLE);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_BCSP:
                    switch (msg.ProtocolIndentifier)
                    {
                        case BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT:
                            if (msg.VerifyPayload(ConfMessage))
                            {
                                SendBcspMsg(BluetoothBcspProtocol.BT_BCSP_PROTOCOL_LINK_ESTABLISHMENT,
                                            ConfRespMessage);
                                TimerSet(ref genricTimer, GarrulousTimeout);
                            }
                            break;
                        default:
                            throw new BluetoothException(
                                "DFU::stateLinkGarrulous: Invalid protocol identifier");
                    }
                    break;
                default:
                    throw new BluetoothException("DFU::stateLinkGarrulous: Invalid msg");
            }
        }

        /// <summary>
        /// Entry runs the whole check synchronously with DFU requests. It reads the state, clears
        /// an error state once and reads it again, logs the device ids and requires download
        /// capability before branching on the state. The local variable state shadows the field
        /// here; SetNextState still sets the field.
        /// </summary>
        private void StateEnsureDfuIdle(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    if (rebooted)
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 100);
                    else
                        UpdateProgress(DfuProgress.DFU_PROGRESS_CONNECTING, 50);
                    TimerSet(ref genricTimer, 2000);
                    DfuGetStateResultMessage state = DfuGetState();
                    if (state.State == BluetoothDfuState.BLUETOOTH_DFU_STATE_DFU_ERROR)
                    {
                        DfuClearStatus();
                        state = DfuGetState();
                    }
                    DfuGetDeviceResultMessage device = DfuGetDevice();
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "DeviceClass: {0}",
                                                  device.DeviceClass));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "DeviceSubClass: {0}",
                                                  device.DeviceSubClass));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "DeviceProtocol: {0}",
                                                  device.DeviceProtocol));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Vendor: {0}",
                                                  device.Vendor));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Product: {0}",
                                                  device.Product));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Device: {0}",
                                                  device.Device));
                    DfuGetFuncResultMessage func = DfuGetFunc();
                    if ((func.Attributes & BluetoothDfuAttribute.BT_DFU_ATTRIBUTE_DOWNLOAD_CAPABLE) == 0)
                        throw new BluetoothException("DFU::stateEnsureDfuIdle: not capable to do a download");
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Attributes: {0}",
                                                  func.Attributes));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "DetachTimeout: {0}",
                                                  func.DetachTimeout));
                    Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "TransferSize: {0}",
                                                  func.TransferSize));
                    // Not idle on the first pass: detach with the device's own timeout, reset, and
                    // redo power on and the handshake with rebooted set. POWERON is entered
                    // directly, not through POWEROFF, so rebooted stays set. Not idle again gives
                    // LINK_ENTER_DFU_ERROR.
                    if (state.State != BluetoothDfuState.BLUETOOTH_DFU_STATE_DFU_IDLE)
                    {
                        if (!rebooted)
                        {
                            rebooted = true;
                            DfuDetach(func.DetachTimeout);
                            DfuReset();
                            SetNextState(DfuState.DFU_STATE_POWERON);
                        }
                        else
                        {
                            SetNextState(DfuState.DFU_STATE_LINK_ENTER_DFU_ERROR);
                        }
                        break;
                    }
                    SetNextState(DfuState.DFU_STATE_DFU);
                    break;
                default:
                    throw new BluetoothException("DFU::stateEnsureDfuIdle: Invalid msg");
            }
        }

        /// <summary>
        /// Sends the file block by block, one block each time the block timer elapses. After an
        /// empty block it counts ten finishing steps before moving to FINISHING.
        /// </summary>
        private void StateDfu(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    UpdateProgress(DfuProgress.DFU_PROGRESS_UPDATING, 0);
                    firmwarePosition = 0;
                    blockId = 0;
                    const int reportInfoHeaderLength = 1;
                    const int reportInfoCrcLength = 4;
                    // Space left for DFU data in one output report after the report header byte,
                    // the 4-byte CRC, the request header, the 4-byte message header and the 8-byte
                    // DFU header. With a 64-byte report this is 47 minus
                    // BluetoothReq.HeaderLength.
                    UInt16 max =
                        (UInt16) (hidDevice.Capabilities.OutputReportByteLength - reportInfoHeaderLength -
                                  reportInfoCrcLength - BluetoothReq.HeaderLength -
                                  Message.HeaderLength -
                                  DfuRequestMessage.HeaderLength);
                    
                    DfuGetFuncResultMessage func = DfuGetFunc();
                    maxPacketSize = func.TransferSize;
                    if (maxPacketSize > max)
                        maxPacketSize = max;
                    // A zero delay fires on the next heartbeat, so the first block goes out one
                    // pass after entry; the finishing timer stays stopped until the last block.
                    TimerSet(ref genricTimer, 0);
                    TimerClear(ref finishingTimer);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                    {
                        // The last 16 bytes of the file are never sent. With firmwareLength 1000
                        // and maxPacketSize 200, blocks of 200, 200, 200, 200 and 184 bytes go
                        // out, then a 0-byte block once firmwarePosition reaches 984.
                        int length = firmwareLength - firmwarePosition - 16;
                        if (length > maxPacketSize)
                            length = maxPacketSize;
                        byte[] data = new byte[length];
                        firmwareStream.Read(data, 0, length);
                        // The status is queried before each block; a bad status, or a state other
                        // than idle or download idle, aborts with an exception.
                        DfuGetStatusResultMessage status = DfuGetStatus();
                        if (status.DfuStatus != BluetoothDfuStatus.BLUETOOTH_DFU_STATUS_OK)
                            throw new BluetoothException("Dfu::stateDfu: Status not OK");
                        if (status.State != BluetoothDfuState.BLUETOOTH_DFU_STATE_DFU_IDLE &&
                            status.State != BluetoothDfuState.BLUETOOTH_DFU_STATE_DFU_DNLOAD_IDLE)
                            throw new BluetoothException("Dfu::stateDfu: State not idle");
                        DfuResultMessage download = DfuDownload(blockId, data);
                        // Computed before firmwarePosition advances, so it shows progress up to
                        // the previous block; 64-bit math keeps 100 times the position from
                        // overflowing. Position 500 of 1000 gives 50.
                        UInt32 percent = (UInt32) (100L*firmwarePosition/firmwareLength);
                        Trace.WriteLine(String.Format(CultureInfo.InvariantCulture,
                                                      "Download block={0} bytes={1} status={2} -> pos={3} / length={4} -> {5}%",
                                                      blockId, length, download.Status, firmwarePosition,
                                                      firmwareLength, percent));
                        UpdateProgress(DfuProgress.DFU_PROGRESS_UPDATING, percent);
                        blockId++;
                        firmwarePosition += length;
                        if (firmwarePosition >= FailOffset)
                            throw new BluetoothException("Dfu::stateDfu: Force crash");
                        // The poll time from the status read before this block sets the wait
                        // before the next one. A poll time of 0 leaves the timer elapsed, so the
                        // next block goes out on the next heartbeat.
                        UInt32 pollTime = status.PollTime;
                        // A zero-length download closes the transfer: the block timer stops and
                        // the finishing timer starts.
                        if (length == 0)
                        {
                            TimerClear(ref this.genricTimer);
                            TimerSet(ref finishingTimer, 500);
                            finishingValue = 0;
                            UpdateProgress(DfuProgress.DFU_PROGRESS_FINISHING, finishingValue*10u);
                        }
                        else if (pollTime > 0)
                            TimerSet(ref this.genricTimer, pollTime);
                    }
                    // Every 500 ms, which is 11 heartbeats, one step adds 10 % finishing progress.
                    // The tenth step moves to FINISHING, about 5.5 s after the last block.
                    if (TimerElapsed(ref finishingTimer))
                    {
                        TimerSet(ref finishingTimer, 500);
                        finishingValue ++;
                        UpdateProgress(DfuProgress.DFU_PROGRESS_FINISHING, finishingValue * 10u);
                        if (finishingValue >= 10)
                        {
                            SetNextState(DfuState.DFU_STATE_FINISHING);
                        }
                    }
                    break;
                default:
                    throw new BluetoothException("DFU::stateDfu: Invalid msg");
            }
        }

        /// <summary>
        /// Entry arms a 60 s deadline and reads the DFU state once: idle ends the run through END,
        /// anything else throws. The local variable state shadows the field, as in
        /// StateEnsureDfuIdle.
        /// </summary>
        private void StateFinishing(Message msg)
        {
            switch (msg.Type)
            {
                case BluetoothMessageType.BLUETOOTH_MSG_ENTER_STATE:
                    TimerSet(ref genricTimer, 60000);
                    
                    DfuGetStateResultMessage state = DfuGetState();
                    if (state.State != BluetoothDfuState.BLUETOOTH_DFU_STATE_DFU_IDLE)
                        throw new BluetoothException("Dfu::stateDfu: State not idle");
                    SetNextState(DfuState.DFU_STATE_END);
                    break;
                case BluetoothMessageType.BLUETOOTH_MSG_HEARTBEAT:
                    if (TimerElapsed(ref genricTimer))
                        SetNextState(DfuState.DFU_STATE_LINK_SETUP_ERROR);
                    break;
                default:
                    throw new BluetoothException("Invalid msg");
            }
        }

        #region Commands & Messages

        /// <summary>
        /// Builds one command report from a type and a 32-bit parameter and writes it. No reply is
        /// read here; replies come through AnalyseMessages.
        /// </summary>
        private void SendBluetoothCommand(BluetoothCommand type, UInt32 param)
        {
            BluetoothReq btReq = new BluetoothReq(hidDevice);
            btReq.CommandType = type;
            btReq.Parameter = param;
            hidDevice.Write(btReq.GetReportData());
        }

        /// <summary>
        /// Asks the device for pending messages; UpdateInternal sends it once per heartbeat before
        /// reading a report.
        /// </summary>
        private void SendBluetoothMsgReqCommand()
        {
            SendBluetoothCommand(BluetoothCommand.BLUETOOTH_COMMAND_MSGREQ, 0);
        }

        private void SendBluetoothPoweroffCommand()
        {
            SendBluetoothCommand(BluetoothCommand.BLUETOOTH_COMMAND_POWEROFF, 0);
        }

        private void SendBluetoothSetChannels(UInt16 channels)
        {
            SendBluetoothCommand(BluetoothCommand.BLUETOOTH_COMMAND_SETCHANNELS, channels);
        }

        private void SendBluetoothPoweronCommand()
        {
            SendBluetoothCommand(BluetoothCommand.BLUETOOTH_COMMAND_POWERON, 0);
        }

        private void SendBluetoothGoInDfuCommand()
        {
            SendBluetoothCommand(BluetoothCommand.BLUETOOTH_COMMAND_GOINDFU, 0);
        }

        /// <summary>
        /// Sends a BCSP message that has the CRC flag but not the reliable flag, and does not wait
        /// for a reply. A null payload gives a header-only message.
        /// </summary>
        private void SendBcspMsg(BluetoothBcspProtocol protocolIdentifier, byte[] payload)
        {
            int payloadLength = payload == null ? 0 : payload.Length;
            Message msg = new Message(BluetoothMessageType.BLUETOOTH_MSG_BCSP, payloadLength);
            msg.ProtocolIndentifier = protocolIdentifier;
            msg.CrcPresent = true;
            if (payload != null)
                msg.SetPayload(payload);
            BluetoothReq reportInfo = new BluetoothReq(hidDevice);
            reportInfo.CommandType = BluetoothCommand.BLUETOOTH_COMMAND_SENDMESSAGE;
            reportInfo.Message = msg.Data;
            hidDevice.Write(reportInfo.GetReportData());
        }

        /// <summary>
        /// Builds a BCSP DFU message with the reliable and CRC flags, sends it and reads the next
        /// HID report as its reply. That report must hold a BCSP DFU message with status 0, or an
        /// exception is thrown. With no payload, resultLength goes into the Length field; with a
        /// payload, Length is the payload size. The returned view reads the reply buffer.
        /// </summary>
        private DfuResultMessage SendDfuMsg(byte requestType, BluetoothDfuCommand request, UInt16 value, UInt16 index,
                                             UInt16 resultLength, byte[] payload)
        {
            // The 8-byte DFU header plus data; a 200-byte block gives a 208-byte payload in a
            // 212-byte buffer.
            Message msg = new Message(BluetoothMessageType.BLUETOOTH_MSG_BCSP, 8 + (payload == null ? 0 : payload.Length));
            msg.ProtocolIndentifier = BluetoothBcspProtocol.BT_BCSP_PROTOCOL_DFU;
            msg.CrcPresent = true;
            msg.Reliable = true;
            DfuRequestMessage dfuMessage = msg.DfuRequestMessage;
            dfuMessage.RequestType = requestType;
            dfuMessage.Request = request;
            dfuMessage.Value = value;
            dfuMessage.Index = index;
            if (payload != null)
            {
                dfuMessage.Length = (UInt16) payload.Length;
                dfuMessage.SetPayload(payload);
            }
            else
            {
                dfuMessage.Length = resultLength;
            }
            BluetoothReq reportInfo = new BluetoothReq(hidDevice);
            reportInfo.CommandType = BluetoothCommand.BLUETOOTH_COMMAND_SENDRELIABLE;
            reportInfo.Message = msg.Data;
            hidDevice.Write(reportInfo.GetReportData());

            BluetoothCfm bluetoothCfm = new BluetoothCfm(hidDevice.Read());
            if (!bluetoothCfm.IsValid)
                throw new BluetoothException("DFU::sendDfu Invalid reply");
            Message message = new Message(bluetoothCfm.GetReportData(), BluetoothCfm.MessageOffset);
            if (message.Type != BluetoothMessageType.BLUETOOTH_MSG_BCSP)
                throw new BluetoothException("DFU::sendDfu Invalid type");
            if (message.ProtocolIndentifier != BluetoothBcspProtocol.BT_BCSP_PROTOCOL_DFU)
                throw new BluetoothException("DFU::sendDfu Invalid protocol identifier");
            DfuResultMessage result = message.DfuResultMessage;
            if (result.Status != 0)
                throw new BluetoothException("DFU::sendDfu Invalid status");
            return result;
        }

        private DfuGetStateResultMessage DfuGetState()
        {
            return
                SendDfuMsg(0xA1, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_GETSTATE, 0, 0, 1, null).
                    DfuGetStateResultMessage;
        }

        private void DfuClearStatus()
        {
            SendDfuMsg(0x21, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_CLRSTATUS, 0, 0, 0, null);
        }

        private DfuGetDeviceResultMessage DfuGetDevice()
        {
            return
                SendDfuMsg(0xC1, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_GETDEVICE, 0, 0, 12, null).
                    DfuGetDeviceResultMessage;
        }

        private DfuGetFuncResultMessage DfuGetFunc()
        {
            return
                SendDfuMsg(0xC1, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_GETFUNC, 0, 0, 6, null).
                    DfuGetFuncResultMessage;
        }

        private void DfuDetach(UInt16 timeout)
        {
            SendDfuMsg(0x21, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_DETACH, timeout, 0, 0, null);
        }

        private void DfuReset()
        {
            SendDfuMsg(0x41, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_RESET, 0, 0, 0, null);
        }

        private DfuGetStatusResultMessage DfuGetStatus()
        {
            return
                SendDfuMsg(0xA1, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_GETSTATUS, 0, 0, 6, null).
                    DfuGetStatusResultMessage;
        }

        /// <summary>
        /// Block number goes in Value and the data length in Length; an empty array sends a
        /// zero-length download.
        /// </summary>
        private DfuResultMessage DfuDownload(UInt16 block, byte[] data)
        {
            return SendDfuMsg(0x21, BluetoothDfuCommand.BT_DFU_REQUEST_DFU_DOWNLOAD, block, 0, 0, data);
        }

        #endregion
    }
}
