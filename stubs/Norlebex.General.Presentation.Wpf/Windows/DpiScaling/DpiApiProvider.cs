// Stand-in for the maker's shared Norlebex.General.Presentation library: system and per-monitor DPI queries.
using System;
using System.Runtime.InteropServices;

namespace Norlebex.General.Presentation.Windows.DpiScaling
{
    public class DpiApiProvider
    {
        private const int LogPixelsX = 88;
        private const int LogPixelsY = 90;
        private const int MonitorDefaultToNearest = 2;
        private const int MdtEffectiveDpi = 0;

        /// <summary>
        /// The DPI the process renders with (the primary screen's DPI at log-on).
        /// </summary>
        public void GetSystemDpi(out int dpiX, out int dpiY)
        {
            var hdc = GetDC(IntPtr.Zero);
            try
            {
                dpiX = GetDeviceCaps(hdc, LogPixelsX);
                dpiY = GetDeviceCaps(hdc, LogPixelsY);
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }

        /// <summary>
        /// The effective DPI of the monitor showing the window. Without the per-monitor API
        /// (before Windows 8.1) this is the system DPI.
        /// </summary>
        public void GetMonitorDpi(IntPtr hwnd, out int dpiX, out int dpiY)
        {
            try
            {
                uint x, y;
                var monitor = MonitorFromWindow(hwnd, MonitorDefaultToNearest);
                if (GetDpiForMonitor(monitor, MdtEffectiveDpi, out x, out y) == 0)
                {
                    dpiX = (int)x;
                    dpiY = (int)y;
                    return;
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            GetSystemDpi(out dpiX, out dpiY);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr monitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
