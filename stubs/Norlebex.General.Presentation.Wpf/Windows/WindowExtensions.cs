// Stand-in for the maker's shared Norlebex.General.Presentation library: keeps a disabled owner disabled across a modal dialog.
using System;
using System.Windows;
using System.Windows.Interop;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.General.Presentation.Windows
{
    public static class WindowExtensions
    {
        /// <summary>
        /// Closing a modal WPF dialog re-enables its owner. When the owner was already disabled
        /// (for example by another modal window) when this is called, disposing the result disables
        /// it again; an enabled owner is left to WPF.
        /// </summary>
        public static IDisposable EnsureOwnerDisabled(this Window window)
        {
            Guard.ArgumentNotNull(window, "window");

            var owner = new WindowInteropHelper(window).Owner;
            if (owner == IntPtr.Zero || SafeNativeMethods.IsWindowEnabled(owner))
            {
                return EmptyDisposable.Instance;
            }

            return new DelegateDisposable(() => SafeNativeMethods.EnableWindow(owner, false));
        }
    }
}
