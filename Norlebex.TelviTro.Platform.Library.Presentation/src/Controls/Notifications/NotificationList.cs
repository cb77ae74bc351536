/*
 * Keeps an observable collection of notifications and derives summary state from it: whether any
 * active notification auto-opens, whether any notification is active, how many are active, and the
 * highest-ranked indicator type among the active ones. Each notification in the collection is a
 * logical child. Its IsAutoOpenChanged, IsActiveChanged and TypeChanged events recompute only the
 * summaries they affect, while collection changes recompute all of them. A sorted view over the
 * same collection uses NotificationComparer. The virtual AutoOpenNotifications is called whenever
 * the auto-open summary comes out true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications.Internal;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications
{
	[System.Windows.Markup.ContentProperty("Notifications")]
	public class NotificationList : Control
	{
		#region Notifications dependency properties.

		/// <summary>
		/// The keys stay private, so only this class sets these read-only properties;
		/// MostImportantType starts as Checked, the others as false or zero.
		/// </summary>
		private static readonly DependencyPropertyKey IsAnyNotificationAutoOpenPropertyKey =
			DependencyProperty.RegisterReadOnly("IsAnyNotificationAutoOpen", typeof(bool), typeof(NotificationList),
												new FrameworkPropertyMetadata(false));

		private static readonly DependencyProperty IsAnyNotificationAutoOpenProperty =
			IsAnyNotificationAutoOpenPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsAnyNotificationShownPropertyKey =
			DependencyProperty.RegisterReadOnly("IsAnyNotificationShown", typeof(bool), typeof(NotificationList),
												new FrameworkPropertyMetadata(false));

		private static readonly DependencyProperty IsAnyNotificationShownProperty =
			IsAnyNotificationShownPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShownNotificationsCountPropertyKey =
			DependencyProperty.RegisterReadOnly("ShownNotificationsCount", typeof(int), typeof(NotificationList),
												new FrameworkPropertyMetadata(0));

		private static readonly DependencyProperty ShownNotificationsCountProperty =
			ShownNotificationsCountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey MostImportantTypePropertyKey =
			DependencyProperty.RegisterReadOnly("MostImportantType", typeof(IndicatorType), typeof(NotificationList),
												new FrameworkPropertyMetadata(IndicatorType.Checked));

		private static readonly DependencyProperty MostImportantTypeProperty =
			MostImportantTypePropertyKey.DependencyProperty;

		#endregion

		/// <summary>
		/// Starts with an empty collection, so Notifications can be filled from XAML without being
		/// assigned first.
		/// </summary>
		public NotificationList()
		{
			CreateNotificationCollection(new ObservableCollection<Notification>());
		}

		#region Notifications property.

		private ObservableCollection<Notification> _notifications;

		/// <summary>
		/// Swaps in a new collection: the old one loses its handler, logical children and
		/// per-notification subscriptions, so its notifications no longer update this control.
		/// </summary>
		private void CreateNotificationCollection(ObservableCollection<Notification> collection)
		{
			if (_notifications != null)
			{
				_notifications.CollectionChanged -= OnNotifications_CollectionChanged;

				RemoveChildNotifications(_notifications);
			}
			_notifications = collection;

			// For a null collection the field becomes null, and the view and summary properties
			// keep their previous values.
			if (_notifications != null)
			{
				_notifications = collection;
				AddChildNotifications(_notifications);

				_notifications.CollectionChanged += OnNotifications_CollectionChanged;

				// The view is rebuilt for each new collection because a ListCollectionView is tied
				// to the list it was created on.
				_noficiationsView = new ListCollectionView(_notifications)
				{
					CustomSort = new NotificationComparer()
				};

				UpdateProperties();
			}
		}

		private ListCollectionView _noficiationsView;

		public ICollectionView NotificationsView
		{
			get { return _noficiationsView; }
		}


		/// <summary>
		///     Initializes an empty collection for <see cref="Notification"/> in XAML which can be filled later (required for <see cref="NotificationHost"/>).
		/// </summary>
		public ObservableCollection<Notification> Notifications
		{
			get { return _notifications; }
			set { CreateNotificationCollection(value); }
		}

		#endregion

		#region Public dependency properties.

		public bool IsAnyNotificationAutoOpen
		{
			get { return (bool)GetValue(IsAnyNotificationAutoOpenProperty); }
			private set { SetValue(IsAnyNotificationAutoOpenPropertyKey, value); }
		}

		public bool IsAnyNotificationShown
		{
			get { return (bool)GetValue(IsAnyNotificationShownProperty); }
			private set { SetValue(IsAnyNotificationShownPropertyKey, value); }
		}

		public int ShownNotificationsCount
		{
			get { return (int)GetValue(ShownNotificationsCountProperty); }
			private set { SetValue(ShownNotificationsCountPropertyKey, value); }
		}

		/// <summary>
		///     This property is used to determine the most important active notification type. If no notification is active, the
		///     IndicatorType.Checked is used, which shows no indicator.
		/// </summary>
		public IndicatorType MostImportantType
		{
			get { return (IndicatorType)GetValue(MostImportantTypeProperty); }
			private set { SetValue(MostImportantTypePropertyKey, value); }
		}

		#endregion

		#region Collection handling.

		/// <summary>
		/// Removed items are detached before added ones are attached; for a Move both lists hold
		/// the same item, which ends up attached once.
		/// </summary>
		private void OnNotifications_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				RemoveChildNotifications(e.OldItems);
			}

			if (e.NewItems != null)
			{
				AddChildNotifications(e.NewItems);
			}

			UpdateProperties();
		}

		/// <summary>
		/// Auto-open comes first, so AutoOpenNotifications may run before the shown count and the
		/// most important type reflect this change.
		/// </summary>
		private void UpdateProperties()
		{
			UpdateIsAnyNotificationAutoOpen();
			UpdateIsAnyNotificationShown();
			UpdateMostImportantType();
		}

		#endregion

		#region Logical children handling.

		private void AddChildNotifications(IList items)
		{
			foreach (var notification in items.OfType<Notification>())
			{
				AddLogicalChild(notification);
				notification.IsAutoOpenChanged += OnNotification_IsAutoOpenChanged;
				notification.IsActiveChanged += OnNotification_IsActiveChanged;
				notification.TypeChanged += OnNotification_TypeChanged;
			}
		}

		private void RemoveChildNotifications(IEnumerable items)
		{
			foreach (var notification in items.OfType<Notification>())
			{
				RemoveLogicalChild(notification);
				notification.IsAutoOpenChanged -= OnNotification_IsAutoOpenChanged;
				notification.IsActiveChanged -= OnNotification_IsActiveChanged;
				notification.TypeChanged -= OnNotification_TypeChanged;
			}
		}

		#endregion

		#region Event handling.

		private void OnNotification_IsAutoOpenChanged(object sender, EventArgs e)
		{
			UpdateIsAnyNotificationAutoOpen();
		}

		/// <summary>
		/// Activity feeds all three summaries, whereas a type change affects only the most
		/// important type.
		/// </summary>
		private void OnNotification_IsActiveChanged(object sender, EventArgs e)
		{
			UpdateMostImportantType();
			UpdateIsAnyNotificationShown();
			UpdateIsAnyNotificationAutoOpen();
		}

		private void OnNotification_TypeChanged(object sender, EventArgs e)
		{
			UpdateMostImportantType();
		}

		#endregion

		#region Property update.

		private void UpdateIsAnyNotificationAutoOpen()
		{
			// A notification counts only if it is both auto-open and active; every call that finds
			// one calls AutoOpenNotifications again, even when the flag was already true.
			IsAnyNotificationAutoOpen = _notifications.Any(t => t.IsAutoOpen && t.IsActive);
			if (IsAnyNotificationAutoOpen)
			{
				AutoOpenNotifications();
			}
		}

		private void UpdateIsAnyNotificationShown()
		{
			// Example: three notifications with two of them active give IsAnyNotificationShown
			// true and ShownNotificationsCount 2.
			var shownNotifications = _notifications.Count(t => t.IsActive);
			IsAnyNotificationShown = (shownNotifications > 0);
			ShownNotificationsCount = shownNotifications;
		}

		private void UpdateMostImportantType()
		{
			// With no active notification the type falls back to Checked, not None.
			if (!_notifications.Any(t => t.IsActive))
			{
				MostImportantType = IndicatorType.Checked;
				return;
			}

			// Ranking follows enum declaration order and the highest value wins: active Error and
			// ProgressRunning notifications give ProgressRunning, which is declared after Error.
			var importantIndicatorType = IndicatorType.None;
			foreach (var notification in _notifications.Where(t => t.IsActive))
			{
				if (notification.Type > importantIndicatorType)
				{
					importantIndicatorType = notification.Type;
				}
			}

			MostImportantType = importantIndicatorType;
		}

		/// <summary>
		/// Does nothing here; NotificationHost overrides it to open its popup.
		/// </summary>
		protected virtual void AutoOpenNotifications()
		{
		}

		#endregion

		/// <summary>
		/// Yields the notifications in collection order.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get
			{
				foreach (var child in _notifications)
				{
					yield return child;
				}
			}
		}
	}
}
