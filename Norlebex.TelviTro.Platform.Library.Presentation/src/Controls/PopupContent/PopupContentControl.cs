using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.PopupContent
{
	/// <summary>
	/// Shows its Content in place and PopupContent in a popup placed below it.
	/// </summary>
	public class PopupContentControl : ContentControl
	{
		public static readonly DependencyProperty PopupContentProperty =
			DependencyProperty.Register("PopupContent", typeof(object), typeof(PopupContentControl),
										new FrameworkPropertyMetadata(null));

		private readonly Popup _popup;
		private readonly DispatcherTimer _closeTimer;

		public PopupContentControl()
		{
			var presenter = new ContentPresenter();
			presenter.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding("PopupContent") { Source = this });
			_popup = new Popup
			{
				Child = presenter,
				PlacementTarget = this,
				Placement = PlacementMode.Bottom,
				StaysOpen = true,
				AllowsTransparency = true
			};

			_closeTimer = new DispatcherTimer();
			_closeTimer.Tick += (s, e) => ClosePopup();
		}

		public object PopupContent
		{
			get { return GetValue(PopupContentProperty); }
			set { SetValue(PopupContentProperty, value); }
		}

		public bool IsPopupOpen
		{
			get { return _popup.IsOpen; }
		}

		/// <summary>
		/// Opens the popup and closes it again after the given time; zero or less keeps it open
		/// until ClosePopup.
		/// </summary>
		public void OpenPopup(int autoCloseMilliseconds)
		{
			_closeTimer.Stop();
			_popup.IsOpen = true;
			if (autoCloseMilliseconds > 0)
			{
				_closeTimer.Interval = TimeSpan.FromMilliseconds(autoCloseMilliseconds);
				_closeTimer.Start();
			}
		}

		public void ClosePopup()
		{
			_closeTimer.Stop();
			_popup.IsOpen = false;
		}
	}
}
