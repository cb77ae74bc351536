/*
 * Defines the contract the inventory screen binds to. It covers the main-tab title and icon,
 * change notification, the grid's items and columns, and the selection. It also covers the file
 * and device commands, the unsaved-changes flag, the associated file, and the filter text with its
 * clear command.
 */
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    /// <summary>
    /// Presentation model for the equipment inventory main screen
    /// </summary>
    public interface IEquipmentInventoryViewModel : IMainScreenViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// In EquipmentInventoryViewModel this is null while no inventory is open, as is
        /// ColumnCollection.
        /// </summary>
        CollectionView ItemsView { get; }
        IInventory CurrentInventory { get; }
        IEditableInventoryItem SelectedItem { get; set; }

        ICommand CreateNewInventoryCommand { get; }
        ICommand OpenInventoryCommand { get; }
        ICommand SaveInventoryCommand { get; }
        ICommand SaveAsInventoryCommand { get; }
        ICommand CloseInventoryCommand { get; }
        ICommand AddNewDeviceCommand { get; }
        ICommand DeleteSelectedDevicesCommand { get; }
        ICommand DetectUsbDeviceCommand { get; }
        ICommand DetectDmDeviceCommand { get; }

        bool HasUnsavedChanges { get; }
        FileInfo AssociatedFile { get; }

        ObservableCollection<DataGridColumn> ColumnCollection { get; }

        string Filter { get; set; }
        ICommand ClearFilter { get; }
    }
}
