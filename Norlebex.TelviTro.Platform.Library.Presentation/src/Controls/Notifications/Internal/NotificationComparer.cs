/*
 * Sorts notifications for the sorted notification view: an object that is not a Notification sorts
 * first, then inactive before active, then by indicator type in enum order.
 */
using System.Collections;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications.Internal
{
	public class NotificationComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			var notificationX = x as Notification;
			var notificationY = y as Notification;

			if (notificationX == null)
			{
				return -1;
			}

			if (notificationY == null)
			{
				return 1;
			}

			var result = notificationX.IsActive.CompareTo(notificationY.IsActive);
			if (result != 0)
			{
				return result;
			}

			return notificationX.Type.CompareTo(notificationY.Type);
		}
	}
}
