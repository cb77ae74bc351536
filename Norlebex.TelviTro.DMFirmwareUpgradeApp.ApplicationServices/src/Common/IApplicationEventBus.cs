/*
 * Publishes main-window closing through a shared bus; handlers get CancelEventArgs, whose Cancel
 * flag a handler can set.
 */
using System;
using System.ComponentModel;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common
{
    public interface IApplicationEventBus
    {
        event EventHandler<CancelEventArgs> MainWindowClosing;
        void RaiseMainWindowClosing(object sender,CancelEventArgs args);
    }
}
