using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using sgp = Norlebex.General.Presentation;
using spd = Norlebex.TelviTro.Platform.Library.Presentation.Commands;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications
{
	/// <summary>
	/// Description is the XAML content property, so an element written inside the tag becomes the
	/// description.
	/// </summary>
	[System.Windows.Markup.ContentProperty("Description")]
	public class NotificationContent : FrameworkElement
	{
		private NotificationHost _notificationHost;

		#region Description dependency property.

		/// <summary>
		///     Identifies the <see cref="Description" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty DescriptionProperty =
			DependencyProperty.Register("Description", typeof(object),
										typeof(NotificationContent),
										new FrameworkPropertyMetadata(null,
																	  OnDescriptionPropertyChanged));

		/// <summary>
		/// Only FrameworkElement values are joined to the logical tree; strings and other plain
		/// values are left alone. The old child is removed first so it no longer reports this
		/// element as its logical parent.
		/// </summary>
		private static void OnDescriptionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)

		{
			//Check types since it is possible that the framwork itself calls it with a unsupported type
			var eventArgsSender = sender as NotificationContent;
			if (eventArgsSender == null)
			{
				return;
			}

			// The framework element has to be handled like logical children to enable bindings to other elements in the XAML e.g. Label content from a TextBlock
			var oldChild = e.OldValue as FrameworkElement;
			if (oldChild != null)
			{
				eventArgsSender.RemoveLogicalChild(oldChild);
			}

			var newChild = e.NewValue as FrameworkElement;
			if (newChild != null)
			{
				eventArgsSender.AddLogicalChild(newChild);
			}
		}

		public object Description
		{
			get { return GetValue(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		#endregion
		#region CommandTitle dependency property.

		public static readonly DependencyProperty CommandTitleProperty =
			DependencyProperty.Register("CommandTitle", typeof(object),
										typeof(NotificationContent),
										new FrameworkPropertyMetadata(null));

		public object CommandTitle
		{
			get { return GetValue(CommandTitleProperty); }
			set { SetValue(CommandTitleProperty, value); }
		}

		#endregion
		#region CommandType dependency property.

		public static readonly DependencyProperty CommandTypeProperty =
			DependencyProperty.Register("CommandType", typeof(CommandType),
										typeof(NotificationContent),
										new FrameworkPropertyMetadata(CommandType.Link));

		public CommandType CommandType
		{
			get { return (CommandType)GetValue(CommandTypeProperty); }
			set { SetValue(CommandTypeProperty, value); }
		}

		#endregion
		#region Command dependency property.

		public static readonly DependencyProperty CommandProperty =
			ButtonBase.CommandProperty.AddOwner(typeof(NotificationContent),
												new FrameworkPropertyMetadata(null, OnCommandChanged));

		/// <summary>
		/// Every change of Command rebuilds WrappedCommand. A change of CommandParameter alone does
		/// not, but the wrapper reads CommandParameter each time it runs, so the current value is
		/// used.
		/// </summary>
		private static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs dpcea)
		{
			//Check types since it is possible that the framwork itself calls it with a unsupported type
			var eventArgsSender = sender as NotificationContent;
			if (eventArgsSender == null)
			{
				return;
			}

			eventArgsSender.UpdateWrappedCommand();
		}

		/// <summary>
		/// There are three outcomes. No command gives no wrapper. No NotificationHost among the
		/// logical ancestors gives the command itself, which closes no popup. Otherwise the result
		/// is a wrapper that closes the host's popup first. The host is looked up only when Command
		/// changes, so the result depends on whether this element is already in the host's logical
		/// tree at that moment.
		/// </summary>
		private void UpdateWrappedCommand()
		{
			if (Command == null)
			{
				WrappedCommand = null;
				return;
			}

			_notificationHost = sgp.LogicalTreeHelperExtensions.FindLogicalAncestor<NotificationHost>(this);
			if (_notificationHost == null)
			{
				WrappedCommand = Command;
				return;
			}

			// The parameter passed by the caller is not used; the inner command always receives
			// this element's CommandParameter.
			var wrappedCommand = new sgp.Commands.Command(parameter => Command.Execute(CommandParameter), parameter => Command.CanExecute(CommandParameter));

			// Forwards the inner command's CanExecuteChanged so anything bound to WrappedCommand
			// re-queries its enabled state.
			Command.CanExecuteChanged += (s, e) => wrappedCommand.RaiseCanExecuteChanged();

			// DisposableWrappedCommand invokes ClosePopup before executing, so the popup is
			// already closed when the action runs.
			WrappedCommand = new spd.DisposableWrappedCommand(wrappedCommand, ClosePopup);
		}

		/// <summary>
		///     This is the actual command the notification gets notified about (via its <see cref="ICommand.CanExecute" />) and
		///     which gets executed if the user clicks the action
		///     (<see
		///         cref="ICommand.Execute" />
		///     ).
		/// </summary>
		/// <value>
		///     The command.
		/// </value>
		/// <remarks>
		///     When this command is set, the <see cref="WrappedCommand" /> will be set to a command that will also close the popup
		///     of the NotificationHost when the command gets executed.
		/// </remarks>
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		#endregion
		#region WrappedCommand dependency property.

		// readonly
		/// <summary>
		///     This is the wrapped command the notification gets notified about (via its <see cref="ICommand.CanExecute" />) and
		///     which gets executed if the user clicks the action
		///     (<see
		///         cref="ICommand.Execute" />
		///     ).
		/// </summary>
		/// <remarks>
		///     This property will be set automatically when the <see cref="Command" /> is set to a command that will also close the
		///     popup
		///     of the NotificationHost when the command gets executed. Via an own property you can access the wrapped command which
		///     is returned by an XAML Binding to the Command property of this type.
		/// </remarks>
		public static readonly DependencyPropertyKey WrappedCommandPropertyKey =
			DependencyProperty.RegisterReadOnly("WrappedCommand", typeof(ICommand),
												typeof(NotificationContent),
												new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty WrappedCommandProperty = WrappedCommandPropertyKey.DependencyProperty;

		public ICommand WrappedCommand
		{
			get { return (ICommand)GetValue(WrappedCommandProperty); }
			private set { SetValue(WrappedCommandPropertyKey, value); }
		}

		#endregion
		#region CommandParameter dependency property.

		public static readonly DependencyProperty CommandParameterProperty =
			ButtonBase.CommandParameterProperty.AddOwner(typeof(NotificationContent),
														 new FrameworkPropertyMetadata(null));

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		#endregion
		/// <summary>
		/// Base logical children come first, then the description if it is an element. This matches
		/// the AddLogicalChild call made when the description was set.
		/// </summary>
		protected override IEnumerator LogicalChildren
		{
			get
			{
				var baseEnumerator = GetLogicalChildren();

				if (baseEnumerator != null)
				{
					while (baseEnumerator.MoveNext())
					{
						yield return baseEnumerator.Current;
					}
				}

				if (Description is FrameworkElement)
				{
					yield return Description;
				}
			}
		}

		private IEnumerator GetLogicalChildren()
		{
			return base.LogicalChildren;
		}

		/// <summary>
		/// This is reached only through the wrapper built when _notificationHost was found. The
		/// returned disposable has nothing to undo.
		/// </summary>
		private IDisposable ClosePopup()
		{
			_notificationHost.PopupContentControl.ClosePopup();
			return new Norlebex.General.Core.DelegateDisposable(() => { });
		}
	}
}
