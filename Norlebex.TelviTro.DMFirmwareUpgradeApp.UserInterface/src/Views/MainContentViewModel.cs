/*
 * Builds three tab lists (database, firmware and help) from the main screen view models passed in
 * and tracks the single active tab. Switching happens either through SwitchMainScreenCommand,
 * which receives a MainScreenItem from the view, or through SwitchToScreen, which finds the tab
 * that wraps a given view model. The ActiveTab setter clears IsSelected on the previous tab, sets
 * it on the new one and raises PropertyChanged, so exactly one tab appears selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views
{
    public class MainContentViewModel : INotifyPropertyChanged
    {
        public MainContentViewModel(IEnumerable<IMainScreenViewModel> databaseViewModels,
                                    IEnumerable<IMainScreenViewModel> firmwareViewModels,
                                    IEnumerable<IMainScreenViewModel> helpViewModels)
        {
            _databaseTabs = new ObservableCollection<MainScreenItem>(databaseViewModels.Select(CreateTab));
            _firmwareTabs = new ObservableCollection<MainScreenItem>(firmwareViewModels.Select(CreateTab));
            _helpTabs = new ObservableCollection<MainScreenItem>(helpViewModels.Select(CreateTab));
            _switchMainScreenCommand = new Command(SwitchMainScreen);

            // First() throws if helpViewModels is empty, so at least one help screen is required;
            // the first help tab is the one active on start.
            ActiveTab = _helpTabs.First();
        }

        public void SwitchToScreen(IMainScreenViewModel screen)
        {
            // The screen must be wrapped by a tab in one of the three lists; Single also throws if
            // two tabs wrap the same view model, for example one view model passed in two lists.
            var tabs = _databaseTabs.Union(_firmwareTabs).Union(_helpTabs).ToList();
            Guard.AssertIsTrue(tabs.Any(s => s.ViewModel == screen));

            SwitchMainScreen(tabs.Single(s => s.ViewModel == screen));
        }

        private void SwitchMainScreen(object obj)
        {
            // The command parameter from the view must be a MainScreenItem; anything else fails
            // this guard before the cast.
            Guard.AssertIsTrue(obj is MainScreenItem);

            var item = (MainScreenItem)obj;
            ActiveTab = item;
        }

        private static MainScreenItem CreateTab(IMainScreenViewModel vm)
        {
            // Each tab holds its view model together with the title and icon read from it when the
            // tab is created.
            return new MainScreenItem(vm.Title, vm, vm.TabIcon);
        }

        #region Public API 

        public ObservableCollection<MainScreenItem> DatabaseTabs { get { return _databaseTabs; } }        
        public ObservableCollection<MainScreenItem> FirmwareTabs { get { return _firmwareTabs; } }
        public ObservableCollection<MainScreenItem> HelpTabs { get { return _helpTabs; } }
        public MainScreenItem ActiveTab
        {
            get { return _activeTab; }
            set
            {
                if (_activeTab != null)
                {
                    _activeTab.IsSelected = false;
                }
                _activeTab = value;
                // The value must not be null, because IsSelected is set on it without a check.
                _activeTab.IsSelected = true;

                PropertyChanged.Notify(this, "ActiveTab");
            }
        }
        public Command SwitchMainScreenCommand { get { return _switchMainScreenCommand; } }
        #endregion

        #region Private data members

        private readonly ObservableCollection<MainScreenItem> _databaseTabs;
        private readonly ObservableCollection<MainScreenItem> _firmwareTabs;
        private readonly ObservableCollection<MainScreenItem> _helpTabs;

        //Default active tab is help initially.
        private MainScreenItem _activeTab; 
        private readonly Command _switchMainScreenCommand;
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;
    }
}
