// Stand-in for the maker's shared Norlebex.General.Presentation library: a WPARAM/LPARAM value.
using System;

namespace Norlebex.General.Presentation.Win32
{
    public struct IParam
    {
        public IParam(IntPtr value)
        {
            Value = value;
        }

        public IntPtr Value { get; }

        public int LowWord
        {
            get { return unchecked((ushort)(long)Value); }
        }

        public int HighWord
        {
            get { return unchecked((ushort)((long)Value >> 16)); }
        }
    }
}
