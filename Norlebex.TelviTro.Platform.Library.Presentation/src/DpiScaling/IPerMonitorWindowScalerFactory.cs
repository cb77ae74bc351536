/*
 * Creates scalers, and creates DPI-changed message hooks that tie an HWND source to a given
 * scaler; Dispose takes such a hook back.
 */
using sgi = Norlebex.General.Presentation.Interop;
using sgwds = Norlebex.General.Presentation.Windows.DpiScaling;

namespace Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling
{
	public interface IPerMonitorWindowScalerFactory
	{
		IPerMonitorWindowScaler Create();
		sgwds.IDpiChangedWindowsMessageHook CreateDpiChangedWindowsMessageHook(sgi.IHwndSource hwndSource, IPerMonitorWindowScaler perMonitorWindowScaler);
		void Dispose(sgwds.IDpiChangedWindowsMessageHook dpiChangedWindowsMessageHook);
	}
}
