/*
 * Extends the notification list with one popup shared by all its notifications and with a content
 * object. The popup control comes from the template part PART_PopupContentControl, found in
 * OnApplyTemplate. After that, the base list's auto-open recomputation reaches
 * AutoOpenNotifications here, which opens the popup unless the top-most chrome window is inactive.
 * Content and the notifications are both reported as logical children, with Content first. Preview
 * mouse handlers swallow presses and releases that land on the host itself or on a notification
 * that is not clickable.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PopupControl = Norlebex.TelviTro.Platform.Library.Presentation.Controls.PopupContent.PopupContentControl;

using sgp = Norlebex.General.Presentation;
using swg = Norlebex.General.Presentation.Windows;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications
{
	/// <summary>
	/// OnApplyTemplate throws if the template lacks this part, so every template for this control
	/// must supply a popup control under this name.
	/// </summary>
	[TemplatePart(Name = "PART_PopupContentControl", Type = typeof(PopupControl))]
	[System.Windows.Markup.ContentProperty("Content")]
	public class NotificationHost : NotificationList
	{
		#region PopupContentControl property.

		/// <summary>
		/// Null until OnApplyTemplate runs; AutoOpenNotifications reads it, and it is exposed so
		/// notification content can close the popup.
		/// </summary>
		private PopupControl _popupContentControl;

		/// <summary>
		///     Gets the <see cref="PopupControl" /> used as popup for all notifications in this NotificationHost.
		/// </summary>
		/// <value>The popup content control.</value>
		public PopupControl PopupContentControl
		{
			get { return _popupContentControl; }
		}

		#endregion
		#region IndicatorPlacement dependency property.

		/// <summary>
		///     Identifies the <see cref="IndicatorPlacement" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty IndicatorPlacementProperty =
			DependencyProperty.Register("IndicatorPlacement", typeof(NotificationPlacement),
										typeof(NotificationHost),
										new FrameworkPropertyMetadata(NotificationPlacement.BorderTopRight));

		/// <summary>
		/// Defaults to BorderTopRight; nothing in this class reads it.
		/// </summary>
		public NotificationPlacement IndicatorPlacement
		{
			get { return (NotificationPlacement)GetValue(IndicatorPlacementProperty); }
			set { SetValue(IndicatorPlacementProperty, value); }
		}

		#endregion
		#region IndicatorPadding dependency property.

		/// <summary>
		///     Identifies the <see cref="IndicatorPadding" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty IndicatorPaddingProperty =
			DependencyProperty.Register("IndicatorPadding", typeof(Thickness),
										typeof(NotificationHost),
										new FrameworkPropertyMetadata(new Thickness(0)));

		public Thickness IndicatorPadding
		{
			get { return (Thickness)GetValue(IndicatorPaddingProperty); }
			set { SetValue(IndicatorPaddingProperty, value); }
		}

		#endregion
		#region ShowNotificationOnMouseOver dependency property.

		/// <summary>
		/// Defaults to false, and IsFadeInOutEffectEnabled below defaults to true; this class reads
		/// neither of them.
		/// </summary>
		public static readonly DependencyProperty ShowNotificationOnMouseOverProperty =
			DependencyProperty.Register("ShowNotificationOnMouseOver", typeof(bool),
										typeof(NotificationHost),
										new FrameworkPropertyMetadata(false));

		public bool ShowNotificationOnMouseOver
		{
			get { return (bool)GetValue(ShowNotificationOnMouseOverProperty); }
			set { SetValue(ShowNotificationOnMouseOverProperty, value); }
		}

		#endregion
		#region IsFadeInOutEffectEnabled dependency property.

		public static readonly DependencyProperty IsFadeInOutEffectEnabledProperty =
			DependencyProperty.Register("IsFadeInOutEffectEnabled", typeof(bool),
										typeof(NotificationHost),
										new FrameworkPropertyMetadata(true));

		public bool IsFadeInOutEffectEnabled
		{
			get { return (bool)GetValue(IsFadeInOutEffectEnabledProperty); }
			set { SetValue(IsFadeInOutEffectEnabledProperty, value); }
		}

		#endregion
		#region Content dependency property.

		/// <summary>
		/// Registered with NotificationList as owner type; a change moves the logical-child
		/// registration from the old value to the new one.
		/// </summary>
		public static readonly DependencyProperty ContentProperty =
			ContentControl.ContentProperty.AddOwner(typeof(NotificationList),
													new FrameworkPropertyMetadata(null,

																				  //Same Parent Measure prevents an infinite loop
																				  FrameworkPropertyMetadataOptions
																					  .AffectsParentMeasure |
																				  FrameworkPropertyMetadataOptions
																					  .AffectsRender,
																				  OnContentChanged));

		private static void OnContentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var d = (NotificationHost)sender;
			if (e.OldValue != null)
			{
				d.RemoveLogicalChild(e.OldValue);
			}

			if (e.NewValue != null)
			{
				d.AddLogicalChild(e.NewValue);
			}
		}

		/// <summary>
		///     Gets or sets the Content.
		/// </summary>
		/// <value>The Content.</value>
		[Description("Gets or sets the Content")]
		[Category("Common")]
		public object Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		#endregion
		#region ContentTemplate dependency property.

		public static readonly DependencyProperty ContentTemplateProperty =
			ContentControl.ContentTemplateProperty.AddOwner(typeof(NotificationList));

		/// <summary>
		///     Gets or sets the ContentTemplate.
		/// </summary>
		/// <value>The ContentTemplate.</value>
		[Description("Gets or sets the ContentTemplate")]
		[Category("Common")]
		public object ContentTemplate
		{
			get { return GetValue(ContentTemplateProperty); }
			set { SetValue(ContentTemplateProperty, value); }
		}

		#endregion
		/// <summary>
		///     When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding
		///     layout pass) calls
		///     <see
		///         cref="M:System.Windows.Controls.Control.ApplyTemplate" />
		///     . In simplest terms, this means the method is called just before a UI element displays in an application. For more
		///     information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// FindName resolves the part within this control's template namescope; a missing or
			// wrongly typed part gives null and the exception below.
			_popupContentControl = Template.FindName("PART_PopupContentControl", this) as PopupControl;
			if (_popupContentControl == null)
			{
				throw new System.InvalidOperationException(
					"Template of NotificationHost has to contain a PopupContentControl named PART_PopupContentControl!");
			}

			// Auto-open requests made before the template existed found no popup, so the state is
			// checked again now that the popup is known.
			if (IsAnyNotificationAutoOpen)
			{
				AutoOpenNotifications();
			}

			// Press and release run the same check, so a swallowed press is matched by a swallowed
			// release.
			PreviewMouseDown += HandleMouseClick;
			PreviewMouseUp += HandleMouseClick;
		}

		/// <summary>
		/// Content comes first, then the notifications from NotificationList.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get
			{
				if (Content != null)
				{
					yield return Content;
				}

				var baseEnumerator = GetLogicalChildren();
				while (baseEnumerator.MoveNext())
				{
					yield return baseEnumerator.Current;
				}
			}
		}

		/// <summary>
		/// Called from OnApplyTemplate and by NotificationList each time its auto-open state is
		/// recomputed as true.
		/// </summary>
		protected override void AutoOpenNotifications()
		{
			var windowParent = sgp.VisualTreeHelperExtensions.FindTopMostVisualAncestor<swg.ChromeWindow>(this);
			// Without a ChromeWindow ancestor the popup still opens; only an existing, inactive
			// top-most ChromeWindow suppresses it.
			if (windowParent != null && !windowParent.IsActive)
			{
				return;
			}

			// To make sure, that the PopupContentControl is available later, it can't used in the constructor and gets cached here
			_popupContentControl?.OpenPopup(5000);
		}

		/// <summary>
		/// Walks up the visual tree to the first object whose runtime type equals type exactly, so
		/// subclasses do not match. It returns null past the root, or the first non-Visual object,
		/// unmatched.
		/// </summary>
		private DependencyObject FindVisualParent(DependencyObject obj, System.Type type)
		{
			while (obj != null && type != obj.GetType() && obj is Visual)
			{
				obj = VisualTreeHelper.GetParent(obj);
			}

			return obj;
		}

		private void HandleMouseClick(object sender, MouseButtonEventArgs e)
		{
			// Starting at the element actually hit, this finds the nearest visual ancestor whose
			// type is exactly that of e.Source.
			var parent = FindVisualParent((DependencyObject)e.OriginalSource, e.Source.GetType());
			// When that ancestor is this host, the event is marked handled, so later handlers that
			// skip handled events do not run.
			if (WasLogicClicked(parent))
			{
				e.Handled = true;
				return;
			}

			// A matched notification whose IsClickable is false also gets its press and release
			// marked handled.
			var notification = parent as Notification;
			if (notification != null && !notification.IsClickable)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Compares the found ancestor with this host through Equals; a null ancestor gives false.
		/// </summary>
		private bool WasLogicClicked(object parent)
		{
			return Equals(parent);
		}

		/// <summary>
		/// Lets the LogicalChildren iterator reach the base enumeration through an ordinary method
		/// instead of a base access inside the iterator.
		/// </summary>
		private IEnumerator GetLogicalChildren()
		{
			return base.LogicalChildren;
		}
	}
}
