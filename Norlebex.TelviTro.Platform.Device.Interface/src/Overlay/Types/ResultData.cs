/*
 * Holds the four 32-bit values a manufacturing function returns. Only this assembly can create it,
 * and MnfFunction fills it from ExecuteMnfCfm's R1 to R4 in the same order.
 */
namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Overlay.Types
{
    public class ResultData
    {
        internal ResultData(uint r1, uint r2, uint r3, uint r4)
        {
            R1 = r1;
            R2 = r2;
            R3 = r3;
            R4 = r4;
        }

        public uint R1
        {
            get;
            private set;
        }

        public uint R2
        {
            get;
            private set;
        }

        public uint R3
        {
            get;
            private set;
        }

        public uint R4
        {
            get;
            private set;
        }
    }
}
