/*
 * Holds a product name, hardware version and status as a serializable, settable record.
 */
using System;


namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Types
{
    [Serializable]
    public class SyncInfos
    {
        public string ProductName { get; set; }
        public byte HardwareVersion { get; set; }
        public byte Status { get; set; }
    }
}
