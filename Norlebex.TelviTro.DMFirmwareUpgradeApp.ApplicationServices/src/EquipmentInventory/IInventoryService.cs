/*
 * Describes the inventory service behind the UI. It offers commands for creating, opening, saving,
 * saving as and closing inventories, and for adding, deleting and detecting USB or DM devices. It
 * also holds the current inventory, its file, the unsaved-changes flag and the selected item, and
 * as INotifyPropertyChanged it can report when these change.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public interface IInventoryService : INotifyPropertyChanged
    {
        //Commands
        ICommand CreateNewInventoryCommand { get; }
        ICommand OpenInventoryCommand { get; }
        ICommand SaveInventoryCommand { get; }
        ICommand SaveAsInventoryCommand { get; }
        ICommand CloseInventoryCommand { get; }
        ICommand AddNewDeviceCommand { get; }
        ICommand DeleteSelectedDevicesCommand { get; }
        ICommand DetectUsbDeviceCommand { get; }
        ICommand DetectDmDeviceCommand { get; }

        IInventory CurrentInventory { get; }
        FileInfo AssociatedFile { get; }
        bool HasUnsavedChanges { get; }
        /// <summary>
        /// SelectedItem is settable, so a view can push the user's selection into the service.
        /// </summary>
        IEditableInventoryItem SelectedItem { get; set; }
    }
}
