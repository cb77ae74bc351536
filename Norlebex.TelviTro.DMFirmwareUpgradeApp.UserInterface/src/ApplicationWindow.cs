/*
 * Lets another running copy bring this application's window to the front. A window message is
 * registered by name, so every process that registers the same string gets the same message
 * number. SendShowApplicationWindow broadcasts that message to all top-level windows. Each
 * ApplicationWindow that sees it in WindowProc restores itself from minimized and activates.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Norlebex.General.Presentation.Interop;
using Norlebex.General.Presentation.Windows;
using Norlebex.General.Presentation.Win32;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    public class ApplicationWindow : ChromeWindow
    {
        #region Class overrides

        protected override IntPtr WindowProc(IntPtr hwnd, WindowMessage msg, IParam wParam, IParam lParam, ref bool handled)
        {
            // The base processing runs first and its result is returned unchanged, so the custom
            // message only adds behaviour on top of what ChromeWindow does.
            var retVal = base.WindowProc(hwnd, msg, wParam, lParam, ref handled);

            // If the message was sent by other instances, show the application window.
            if ((int)msg == NativeMethods.ShowApplicationWindowMessage)
            {
                ShowApplicationWindow();
            }

            return retVal;
        }

        #endregion

        #region Private members

        private void ShowApplicationWindow()
        {
            //set the stacking order of the application window so it's active
            if (WindowState == WindowState.Minimized)
            {
                // The window is restored first so the activated window is visible rather than left
                // minimized.
                WindowState = WindowState.Normal;
            }

            Activate();
        }

        #endregion

        #region Public API

        public static bool SendShowApplicationWindow()
        {
            return NativeMethods.PostShowApplicationWindowMessage();
        }

        #endregion

        #region Private types

        private static class NativeMethods
        {
            [DllImport("user32", EntryPoint = "PostMessage", SetLastError = true)]
            private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

            [DllImport("user32", EntryPoint = "RegisterWindowMessage", SetLastError = true)]
            private static extern int RegisterWindowMessage(string message);

            public static bool PostShowApplicationWindowMessage()
            {
                try
                {
                    // PostMessage queues the message and returns without waiting for the receiving
                    // windows; any exception from the native call is reported as false, like a
                    // failed post.
                    return PostMessage(new IntPtr(HWND_BROADCAST), ShowApplicationWindowMessage, IntPtr.Zero, IntPtr.Zero);
                }
                catch
                {
                    return false;
                }
            }

            private const int HWND_BROADCAST = 0xffff;

            /// <summary>
            /// This is initialised once, when NativeMethods is first used; both the sending and the
            /// receiving side compare against this same registered number.
            /// </summary>
            public static readonly int ShowApplicationWindowMessage = RegisterWindowMessage("WM_SHOWDMFIRMWAREUPGRADEAPP");
        }

        #endregion

    }
}
