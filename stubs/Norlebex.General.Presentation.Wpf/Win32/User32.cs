// Stand-in for the maker's shared Norlebex.General.Presentation library: SetWindowPos and its flags.
using System;
using System.Runtime.InteropServices;

namespace Norlebex.General.Presentation.Win32
{
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        IgnoreZOrder = 0x0004,
        NoActivate = 0x0010,
        NoOwnerZOrder = 0x0200
    }

    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);
    }
}
