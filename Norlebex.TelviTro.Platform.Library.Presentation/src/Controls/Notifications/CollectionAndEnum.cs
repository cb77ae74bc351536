using System.Collections.ObjectModel;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications
{
	/// <summary>
	/// A non-generic name for ObservableCollection&lt;Notification&gt;, which XAML can create
	/// directly.
	/// </summary>
	public class NotificationCollection : ObservableCollection<Notification>
	{
	}

	/// <summary>
	///     The placement of the notification indicator.
	/// </summary>
	public enum NotificationPlacement
	{
		SpaceUsing,

		/// <summary>
		///     The notification is placed on the right of the target and occupies space on the right.
		/// </summary>
		OuterRight,

		/// <summary>
		///     The notification is placed in the center of the target and overlaps the target content.
		/// </summary>
		Center,

		/// <summary>
		///     The notification is placed on the left of the target and overlaps the target content.
		/// </summary>
		InnerLeft,

		/// <summary>
		///     The notification is placed on the left of the target and occupies space on the right.
		/// </summary>
		OuterLeft,

		/// <summary>
		///     The notification is placed on the right of the target and overlaps the target content.
		/// </summary>
		InnerRight,

		/// <summary>
		///     The notification is placed on the top right of the target and overlaps the target content.
		/// </summary>
		InnerTopRight,

		/// <summary>
		///     The notification is placed on the top right of the target and half of the indicator is outside the target. The
		///     target has to have a border! (i.e. TextBox or Button)
		/// </summary>
		BorderTopRight,

		/// <summary>
		///     The notification is placed on the bottom right of the target and overlaps the target content.
		/// </summary>
		InnerBottomRight,

		/// <summary>
		///     The notification is placed on the top left of the target and half of the indicator is outside the target. The
		///     target has to have a border! (i.e. TextBox or Button)
		/// </summary>
		BorderTopLeft
	}

	/// <summary>
	/// Link is the default value of NotificationContent.CommandType.
	/// </summary>
	public enum CommandType
	{
		Link,
		ExternalLink,
		Task
	}
}

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
	/// <summary>
	///     The relative type of the indicator content, this property is used to find out, which of the shown notifications in a
	///     NotificationList is the most important one to show if more than one notification is shown.
	/// </summary>
	public enum IndicatorType
	{
		/// <summary>
		/// Declaration order is priority. NotificationList picks the highest value among active
		/// notifications, and NotificationComparer sorts by it, so reordering members changes which
		/// notification wins. None is the lowest value and is where that search starts.
		/// </summary>
		None,
		Checked,
		CheckedLeft,
		CheckedRight,
		Information,
		Question,
		Exclamation,
		Error,
		ProgressNotStarted,
		ProgressRunning,
		ProgressRunningUp,
		ProgressRunningDown,
		ProgressFinished
	}
}

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
	public enum MessageBoxStyle
	{
		Default,
		Confirmation,
		Question,
		Information,
		Warning,
		Error
	}
}
