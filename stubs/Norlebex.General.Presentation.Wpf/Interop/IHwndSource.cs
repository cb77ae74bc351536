// Stand-in for the maker's shared Norlebex.General.Presentation library: the native window behind a WPF window.
using System;
using System.Windows.Interop;
using System.Windows.Media;

namespace Norlebex.General.Presentation.Interop
{
    public interface IHwndSource
    {
        IntPtr Handle { get; }

        Visual RootVisual { get; }

        void AddHook(HwndSourceHook hook);

        void RemoveHook(HwndSourceHook hook);
    }
}
