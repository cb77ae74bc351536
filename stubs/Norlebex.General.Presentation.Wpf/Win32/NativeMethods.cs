// Stand-in for the maker's shared Norlebex.General.Presentation library: Win32 structures.
using System.Runtime.InteropServices;

namespace Norlebex.General.Presentation.Win32
{
    public static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public int Width
            {
                get { return right - left; }
            }

            public int Height
            {
                get { return bottom - top; }
            }
        }
    }
}
