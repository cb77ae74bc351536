/*
 * Two event-handler callbacks for DPI changes: one for the DPI-changed event and one for a
 * received DPI-changed window message.
 */
using sgwds = Norlebex.General.Presentation.Windows.DpiScaling;

namespace Norlebex.TelviTro.Platform.Library.Presentation.DpiScaling
{
	public interface IPerMonitorWindowScaler
	{
		void HandleDpiChanged(object sender, sgwds.DpiChangedEventArgs dpiChangedEventArgs);

		void HandleDpiChangedMessageReceived(object sender, sgwds.DpiChangedMessageReceivedEventArgs e);
	}
}
