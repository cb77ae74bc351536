/*
 * Holds one set of extended monitoring values as plain settable properties, with no logic,
 * defaults or checks. Byte arrays and strings keep whatever length, or null, they are given.
 */
using System;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
    /// <summary>
    /// Every property is public and settable, and all scalar values are byte, ushort or uint except
    /// the Boolean ServiceMode.
    /// </summary>
    [Serializable]
    public class ExtMonitoringInfos
    {
        public byte Status { get; set; }
        public byte TlvType { get; set; }
        public byte[] TlvBitmap { get; set; }
        public string ProductName { get; set; }
        public byte HardwareVersion { get; set; }
        public uint ChipVersion { get; set; }
        public ushort TotalUsageTime { get; set; }
        public string CustomerName { get; set; }
        public byte[] ConfigRelevanceBitmap { get; set; }
        public byte[] ConfigWriteAccessBitmap { get; set; }
        public byte[] Configuration { get; set; }
        public byte ParameterRelevanceBitmap { get; set; }
        public byte ParameterWriteAccessBitmap { get; set; }
        public byte LoadResistor { get; set; }
        public byte EasyGain { get; set; }
        public byte BatteryStatusReserved { get; set; }
        public byte ErrorCount { get; set; }
        public byte[] LastError { get; set; }
        public byte EasyGainOffset { get; set; }
        public byte Weight { get; set; }
        public Boolean ServiceMode { get; set; }
    }
}
