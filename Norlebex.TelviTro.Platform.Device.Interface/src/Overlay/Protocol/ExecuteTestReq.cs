/*
 * Overlay request naming the device address of a test function to run. The Address setter always
 * sets the lowest bit, so 0x100 reads back as 0x101.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ExecuteTestReq : Packet
    {
        private enum FieldOffset : short
        {
            Address     = 0x04,
        }
        private enum FieldSize : short
        {
            Address     = sizeof(int),
        }

        public ExecuteTestReq(HID.HidDevice dev) : base(dev, OverlayRequest.ExecuteTest)
        {
        }

        public uint Address
        {
            get { return GetInt32U((int)FieldOffset.Address); }
            set { SetInt32U((int)FieldOffset.Address, value | 1u); }
        }
    }

}
