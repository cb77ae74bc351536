/*
 * Device reply to a test execution, decoded from raw report data. The single unsigned 32-bit
 * Result sits at offset 0, and TestFunction returns it only when IsValid, which defers to the base
 * packet, holds.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Protocol
{
    public class ExecuteTestCfm : Packet
    {
        private enum FieldOffset : short
        {
            Result =        0x00,
        }
        private enum FieldSize : short
        {
            Result =        sizeof(int),
        }

        public ExecuteTestCfm(byte[] data) : base(data)
        {
        }

        public uint Result
        {
            get { return GetInt32U((int)FieldOffset.Result); }
            set { SetInt32U((int)FieldOffset.Result, value); }
        }

        public override bool IsValid
        {
            get { return base.IsValid; }
        }
    }

}
