// Stand-in for the maker's shared Norlebex.General.Presentation library: borderless window with a window-procedure hook.
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.General.Presentation.Windows
{
    /// <summary>
    /// A window without system chrome whose top strip still drags and double-click maximizes it.
    /// Subclasses see every window message through <see cref="WindowProc"/>.
    /// </summary>
    public class ChromeWindow : Window
    {
        public ChromeWindow()
        {
            WindowStyle = WindowStyle.None;
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                CaptionHeight = SystemParameters.CaptionHeight,
                ResizeBorderThickness = SystemParameters.WindowResizeBorderThickness,
                GlassFrameThickness = new Thickness(0),
                UseAeroCaptionButtons = false
            });
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            var source = (HwndSource)PresentationSource.FromVisual(this);
            if (source != null)
            {
                source.AddHook(HwndSourceHook);
            }

            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Called for each message of this window. The base handles nothing and returns zero.
        /// </summary>
        protected virtual IntPtr WindowProc(IntPtr hwnd, WindowMessage msg, IParam wParam, IParam lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return WindowProc(hwnd, (WindowMessage)msg, new IParam(wParam), new IParam(lParam), ref handled);
        }
    }
}
