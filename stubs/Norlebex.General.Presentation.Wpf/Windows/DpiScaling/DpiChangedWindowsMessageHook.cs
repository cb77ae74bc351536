// Stand-in for the maker's shared Norlebex.General.Presentation library: turns WM_DPICHANGED into events.
using System;
using System.Runtime.InteropServices;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Interop;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.General.Presentation.Windows.DpiScaling
{
    public class DpiChangedWindowsMessageHook : IDpiChangedWindowsMessageHook
    {
        private readonly IHwndSource _hwndSource;
        private readonly DpiApiProvider _dpiApiProvider;
        private bool _hooked;

        public DpiChangedWindowsMessageHook(IHwndSource hwndSource, DpiApiProvider dpiApiProvider)
        {
            _hwndSource = Guard.ArgumentNotNull(hwndSource, "hwndSource");
            _dpiApiProvider = Guard.ArgumentNotNull(dpiApiProvider, "dpiApiProvider");
        }

        public event EventHandler<DpiChangedEventArgs> DpiChanged;

        public event EventHandler<DpiChangedMessageReceivedEventArgs> DpiChangedMessageReceived;

        public void Initialize()
        {
            if (!_hooked)
            {
                _hwndSource.AddHook(WndProc);
                _hooked = true;
            }

            int dpiX, dpiY;
            _dpiApiProvider.GetMonitorDpi(_hwndSource.Handle, out dpiX, out dpiY);
            RaiseDpiChanged(dpiX, dpiY);
        }

        public void Dispose()
        {
            if (_hooked)
            {
                _hwndSource.RemoveHook(WndProc);
                _hooked = false;
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == (int)WindowMessage.DpiChanged)
            {
                // wParam carries the new DPI (low word X, high word Y), lParam the suggested rectangle.
                var dpi = new IParam(wParam);
                var rect = (NativeMethods.RECT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.RECT));

                DpiChangedMessageReceived.Notify(this, new DpiChangedMessageReceivedEventArgs(_hwndSource, rect));
                RaiseDpiChanged(dpi.LowWord, dpi.HighWord);
                handled = true;
            }

            return IntPtr.Zero;
        }

        private void RaiseDpiChanged(int dpiX, int dpiY)
        {
            int systemDpiX, systemDpiY;
            _dpiApiProvider.GetSystemDpi(out systemDpiX, out systemDpiY);
            DpiChanged.Notify(this, new DpiChangedEventArgs(_hwndSource, new ScalingFactor((double)dpiX / systemDpiX, (double)dpiY / systemDpiY)));
        }
    }
}
