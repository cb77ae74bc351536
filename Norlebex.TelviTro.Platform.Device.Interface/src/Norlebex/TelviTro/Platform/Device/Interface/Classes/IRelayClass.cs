/*
 * Declares relay operations on a WAPlink device: detecting receivers, and sending and receiving
 * relayed data. The result types report success, receiver IDs, an error code and signal values.
 */
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.HID;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Protocol;
using Norlebex.TelviTro.Platform.Device.Interface.Protocols.WAPLink.Types;
using System;
using System.Collections.Generic;

namespace Norlebex.TelviTro.Platform.Device.Interface.Classes
{
    public enum RelayErrorCode : byte
    {
        Unknown = 0,
        FskError = 1,
        OokTimeout = 2,
        OokCollision = 3,
        OokOutOfRange = 4,
        OokAborted = 5,
        OokJitter = 6,
        OokBattery = 7,
        OokError = 8,
        Busy = 0xFE,

        // No answer from the relay in time (not a device code)
        Timeout = 0xFF
    }

    public interface IRelayClass : IWAPlinkBaseClass
    {
        bool DetectionStart();
        bool DetectionCancel();
        DetectionStatus DetectionList();
        /// <summary>
        /// answerLength is a byte, so at most 255 can be requested.
        /// </summary>
        bool RelaySend(UInt16[] data, byte answerLength);
        RelayStatus RelayReceive(byte length);
    }

    public class DetectionStatus
    {
        public DetectionStatus() { }
        public bool Success { get; set; }
        public bool Finished { get; set; }
        /// <summary>
        /// ReceiverIds is null until it is set.
        /// </summary>
        public IList<uint> ReceiverIds { get; set; }
    }

    public class RelayStatus
    {
        /// <summary>
        /// Reached only through GetData and SetData. SetData stores the given array reference, so
        /// the caller and this object share the same array.
        /// </summary>
        private byte[] data;

        public RelayStatus() { }

        public byte[] GetData() { return data; }
        public void SetData(byte[] value) { data = value; }

        public bool Success { get; set; }
        public RelayErrorCode ErrorCode { get; set; }
        public UInt16 ChannelNoise { get; set; }
        public UInt16 RssiPreamble { get; set; }
        public UInt16 RssiFreeze { get; set; }
    }
}
