/*
 * Identifies a system button: minimize, maximize, restore or close.
 */
namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
	public enum SystemButtonType
	{
		Minimize,
		Maximize,
		Restore,
		Close
	}
}
