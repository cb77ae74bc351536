/*
 * Responds to per-monitor DPI change notifications in two ways. It scales a window's first visual
 * child by the new factors and records the X factor on the root. It also moves and resizes the
 * native window to the rectangle carried by the DPI message.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Norlebex.TelviTro.Platform.Library.Presentation.Helper;
using Norlebex.General.Presentation.Win32;
using Norlebex.General.Presentation.Windows;
using Norlebex.General.Presentation.Windows.DpiScaling;
using DpiChangedEventArgs = Norlebex.General.Presentation.Windows.DpiScaling.DpiChangedEventArgs;

namespace Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling
{
    public class PerMonitorWindowScaler : IPerMonitorWindowScaler
    {
        public void HandleDpiChanged(object sender, DpiChangedEventArgs dpiChangedEventArgs)
        {
            // Roots that are not FrameworkElements are ignored, and no factor is recorded for
            // them.
            var rootElement = dpiChangedEventArgs.HwndSource.RootVisual as FrameworkElement;
            if (rootElement == null)
            {
                return;
            }

            // Only the first child is transformed; a root without children still gets its factor
            // recorded below.
            if (VisualTreeHelper.GetChildrenCount(rootElement) > 0)
            {
                var mainWindowContent = VisualTreeHelper.GetChild(rootElement, 0) as FrameworkElement;
                if (mainWindowContent != null)
                {
                    mainWindowContent.LayoutTransform
                        = new ScaleTransform(dpiChangedEventArgs.Scaling.FactorX, dpiChangedEventArgs.Scaling.FactorY);
                }
            }

            // Only FactorX is stored; a differing value raises
            // ScaleFactorHelper.MonitorScaleFactorChanged.
            ScaleFactorHelper.SetMonitorScaleFactor(rootElement, dpiChangedEventArgs.Scaling.FactorX);
        }

        public void HandleDpiChangedMessageReceived(object sender, DpiChangedMessageReceivedEventArgs e)
        {
            // The flags keep the window's z-order and activation unchanged while it takes the new
            // position and size.
            User32.SetWindowPos(
                e.HwndSource.Handle,
                IntPtr.Zero,
                e.Rect.left,
                e.Rect.top,
                e.Rect.Width,
                e.Rect.Height,
                SetWindowPosFlags.NoOwnerZOrder | SetWindowPosFlags.IgnoreZOrder | SetWindowPosFlags.NoActivate);
        }
    }
}
