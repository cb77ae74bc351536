/*
 * Creates PerMonitorWindowScaler instances, and DPI message hooks on a window's HwndSource whose
 * DpiChanged and DpiChangedMessageReceived events are routed to a given scaler. The hook is
 * returned to the caller and released through Dispose.
 */
using Norlebex.General.Presentation.Interop;
using Norlebex.General.Presentation.Windows.DpiScaling;

namespace Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling
{
    public class PerMonitorWindowScalerFactory : IPerMonitorWindowScalerFactory
    {
        public IPerMonitorWindowScaler Create()
        {
            return new PerMonitorWindowScaler();
        }

        public IDpiChangedWindowsMessageHook CreateDpiChangedWindowsMessageHook(
            IHwndSource hwndSource,
            IPerMonitorWindowScaler perMonitorWindowScaler)
        {
            var dpiChangedHook = new DpiChangedWindowsMessageHook(hwndSource, new DpiApiProvider());
            // Subscribing stores delegates to the scaler in the hook, keeping the scaler reachable
            // as long as the hook is.
            dpiChangedHook.DpiChanged += perMonitorWindowScaler.HandleDpiChanged;
            dpiChangedHook.DpiChangedMessageReceived += perMonitorWindowScaler.HandleDpiChangedMessageReceived;
            return dpiChangedHook;
        }

        public void Dispose(IDpiChangedWindowsMessageHook dpiChangedWindowsMessageHook)
        {
            dpiChangedWindowsMessageHook.Dispose();
        }
    }
}
