/*
 * Holds a Title attached property and a helper that centres a WPF window over its native owner by
 * hand. ManualCenterOwner reads the owner's screen rectangle through Win32. If the owner is
 * smaller than 400 by 300 device pixels, it falls back to centring on the screen. Otherwise it
 * converts the owner's device-pixel position and size to WPF units before setting Left and Top.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using NativeMethods = Norlebex.General.Presentation.Win32.NativeMethods;
using Norlebex.General.Presentation.Win32;
using Guard = Norlebex.General.Core.Guard;

namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    public static class WindowHelper
    {
        private const int MinOwnerWidthForCenterOwner = 400;
        private const int MinOwnerHeigthForCenterOwner = 300;

        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(WindowHelper), new FrameworkPropertyMetadata(null));
        public static string GetTitle(DependencyObject dp)
        {
            return (string)dp.GetValue(TitleProperty);
        }
        public static void SetTitle(DependencyObject dp, string value)
        {
            dp.SetValue(TitleProperty, value);
        }

        public static void ManualCenterOwner(Window window)
        {
            Guard.ArgumentNotNull(window, "window");

            WindowInteropHelper wih = new WindowInteropHelper(window);
            // With no native handle the window has not been created yet, so it is left unchanged.
            if (wih.Handle == System.IntPtr.Zero)
                return;

            System.IntPtr ownerIntPtr = wih.Owner;
            HwndSource source = HwndSource.FromHwnd(wih.Handle);
            NativeMethods.RECT ownerRect = new NativeMethods.RECT();
            // If there is no owner handle or no HwndSource, the window's position is left
            // untouched.
            if (ownerIntPtr != System.IntPtr.Zero && source != null)
            {
                SafeNativeMethods.GetWindowRect(ownerIntPtr, ref ownerRect);
                int ownerX = ownerRect.left;
                int ownerWidth = ownerRect.Width;
                int ownerY = ownerRect.top;
                int ownerHeight = ownerRect.Height;

                if (ownerWidth < MinOwnerWidthForCenterOwner || ownerHeight < MinOwnerHeigthForCenterOwner)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    return;
                }
                
                // TransformFromDevice maps device pixels to device-independent units; when there
                // is no composition target, new Matrix() is the identity, so pixel values are used
                // as they are.
                Matrix m = source.CompositionTarget != null
                               ? source.CompositionTarget.TransformFromDevice
                               : new Matrix();
                Point size = m.Transform(new Point(ownerWidth, ownerHeight));
                Point offset = m.Transform(new Point(ownerX, ownerY));

                window.WindowStartupLocation = WindowStartupLocation.Manual;                
                // Uses ActualWidth and ActualHeight, so the window must already be measured; for
                // example, an owner at x=200 that is 800 wide, holding a 400-wide window, gives
                // Left = 200 + (800 - 400) / 2 = 400.
                window.Left = offset.X + (size.X - window.ActualWidth) / 2;
                window.Top = offset.Y + (size.Y - window.ActualHeight) / 2;
            }
        }
    }
}
