/*
 * Holds one main-screen tab as a fixed name, view model and icon, plus a selection flag that can
 * change. Setting IsSelected raises PropertyChanged so bound controls follow the selection.
 */
using System.ComponentModel;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
	public class MainScreenItem : INotifyPropertyChanged
	{
		private readonly string _tabName;
		private readonly IMainScreenViewModel _viewModel;
		private readonly MainTabIcon _tabIcon;
		private bool _isSelected;

		public MainScreenItem(string tabName, IMainScreenViewModel viewModel, MainTabIcon tabIcon)
		{
			// Guard rejects a name that is null, empty or only whitespace, and a null view model.
			// The icon is not checked.
			Guard.AssertIsTrue(!string.IsNullOrWhiteSpace(tabName));
			Guard.AssertIsTrue(viewModel != null);

			_tabName = tabName;
			_viewModel = viewModel;
			_tabIcon = tabIcon;
		}

		public string TabName => _tabName;

		public IMainScreenViewModel ViewModel => _viewModel;

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				// Notify is called on every assignment, even when the value is unchanged.
				PropertyChanged.Notify(this, "IsSelected");
			}
		}

		public MainTabIcon TabIcon => _tabIcon;

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
