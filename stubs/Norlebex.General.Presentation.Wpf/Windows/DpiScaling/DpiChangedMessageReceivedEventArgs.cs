// Stand-in for the maker's shared Norlebex.General.Presentation library: the rectangle suggested by WM_DPICHANGED.
using System;
using Norlebex.General.Presentation.Interop;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.General.Presentation.Windows.DpiScaling
{
    public class DpiChangedMessageReceivedEventArgs : EventArgs
    {
        public DpiChangedMessageReceivedEventArgs(IHwndSource hwndSource, NativeMethods.RECT rect)
        {
            HwndSource = hwndSource;
            Rect = rect;
        }

        public IHwndSource HwndSource { get; }

        public NativeMethods.RECT Rect { get; }
    }
}
