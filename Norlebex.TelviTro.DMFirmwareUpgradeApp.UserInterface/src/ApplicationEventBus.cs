/*
 * Relays the main window's closing notice through one event whose empty default handler lets
 * RaiseMainWindowClosing run with no subscribers; subscribers may set Cancel on the shared args.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using System;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface
{
    public class ApplicationEventBus : IApplicationEventBus
    {
        public void RaiseMainWindowClosing(object sender, CancelEventArgs args)
        {
            MainWindowClosing(sender, args);
        }

        public event EventHandler<CancelEventArgs> MainWindowClosing = delegate { };
    }
}
