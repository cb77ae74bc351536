namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.WACP.Protocol
{
    /// <summary>
    /// Fixed 100 byte backing store that ByteManipulator reads and writes through Data.
    /// </summary>
    internal class WacpPacket : ByteManipulator
    {
        byte[] data;
        protected override byte[] Data { get { return data; } }

        public WacpPacket()
        {
            data = new byte[100]; // allow for some overhead in the HID report
        }
    }
}
