/*
 * Presents the inventory held by IInventoryService as a filterable grid. It passes through the
 * service's state and commands, and rebuilds the grid columns and collection view whenever the
 * service reports a new CurrentInventory. Several service commands are wrapped so the filter (and,
 * for adding, the selection) is cleared before they run. Columns come from the inventory's sheet
 * descriptor: custom columns bind through an indexer path, and date columns are formatted by
 * LocalDateConverter. Setting Filter refreshes the collection view, whose predicate does a
 * case-insensitive, culture-aware substring search over each item's text, date and custom-column
 * values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.Overview;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Localization;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory
{
    //disable warnings for variable naming convention
    // ReSharper disable InconsistentNaming
    public class EquipmentInventoryViewModel : IEquipmentInventoryViewModel
    {
        private readonly IInventoryService _inventoryService;
        private readonly ITranslationManager _translationManager;

        private readonly Command _addNewDeviceCommand;
        private readonly Command _detectUsbDeviceCommand;
        private readonly Command _detectDmDeviceCommand;
        private readonly ICommand _closeInventoryCommand;
        private readonly ICommand _createNewInventoryCommand;
        private readonly ICommand _openInventoryCommand;

        /// <summary>
        /// Starts with an empty handler so every raise below can invoke it without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (c, d) => { };

        public EquipmentInventoryViewModel(IInventoryService inventoryService, ITranslationManager translationManager)
        {
            _inventoryService = inventoryService;
            _translationManager = translationManager;

            // Update our own bindings whenever the underlying inventory service changes
            _inventoryService.PropertyChanged += OnInventoryServicePropertyChanged;

            // Make sure that we always clear the item selection and active filters, before executing commands that may cause
            // some currently shown items to be removed (e.g. because the iventory is closed or changed)
            _addNewDeviceCommand = WithDeselectAllFirst(WithClearFilterFirst(_inventoryService.AddNewDeviceCommand));
            _detectUsbDeviceCommand = WithClearFilterFirst(_inventoryService.DetectUsbDeviceCommand);
            _detectDmDeviceCommand = WithClearFilterFirst(_inventoryService.DetectDmDeviceCommand);
            _closeInventoryCommand = WithClearFilterFirst(_inventoryService.CloseInventoryCommand);
            _createNewInventoryCommand = WithClearFilterFirst(_inventoryService.CreateNewInventoryCommand);
            _openInventoryCommand = WithClearFilterFirst(_inventoryService.OpenInventoryCommand);

            // In the unlikely event this view is constructed after an inventory has already been opened, we need to call
            // RefreshInventory manually, so the items are shown correctly
            RefreshInventory();
        }

        /// <summary>
        /// Null while no inventory is open; each inventory change replaces it with a new instance
        /// rather than mutating it, and raises PropertyChanged for it.
        /// </summary>
        public CollectionView ItemsView { get; private set; }

        public IInventory CurrentInventory => _inventoryService.CurrentInventory;

        public FileInfo AssociatedFile => _inventoryService.AssociatedFile;

        /// <summary>
        /// Reads and writes the service's selection directly; the view model keeps no copy of its
        /// own.
        /// </summary>
        public IEditableInventoryItem SelectedItem
        {
            get { return _inventoryService.SelectedItem; }
            set { _inventoryService.SelectedItem = value; }
        }

        /// <summary>
        /// Datagrid column collection since CanUserGenerateColumns is set false. 
        /// Keeps expanding and shows all the columns in the datagrid.
        /// </summary>
        public ObservableCollection<DataGridColumn> ColumnCollection { get; private set; }

        /// <summary>
        /// Always holds a trimmed string; the empty string means no filtering.
        /// </summary>
        private string _filter = "";

        public string Filter
        {
            get { return _filter; }
            set
            {
                // Surrounding whitespace is dropped, so "  ab " filters the same as "ab". An
                // all-blank value counts as no filter and leaves the selection alone.
                var trimmed = value.Trim();
                if (!string.IsNullOrEmpty(trimmed))
                {
                    // unselect selected item, if item does not apply for the filter, invalid selected item can happen, which will cause TFS 17592
                    SelectedItem = null;
                }

                _filter = trimmed;
                ApplyFilter();
                PropertyChanged(this, new PropertyChangedEventArgs("Filter"));
            }
        }
        /// <summary>
        /// Builds a new command on every read. Executing it goes through the Filter setter, so the
        /// view is refreshed and a change notification is raised.
        /// </summary>
        public ICommand ClearFilter => new Command(o => { Filter = ""; });
        public ICommand CreateNewInventoryCommand => _createNewInventoryCommand;
        public ICommand OpenInventoryCommand => _openInventoryCommand;
        /// <summary>
        /// Save, Save As and Delete are passed through unwrapped, so they leave the filter and the
        /// selection as they are.
        /// </summary>
        public ICommand SaveInventoryCommand => _inventoryService.SaveInventoryCommand;
        public ICommand SaveAsInventoryCommand => _inventoryService.SaveAsInventoryCommand;
        public ICommand CloseInventoryCommand => _closeInventoryCommand;
        public ICommand AddNewDeviceCommand => _addNewDeviceCommand;
        public ICommand DeleteSelectedDevicesCommand => _inventoryService.DeleteSelectedDevicesCommand;
        public ICommand DetectUsbDeviceCommand => _detectUsbDeviceCommand;
        public ICommand DetectDmDeviceCommand => _detectDmDeviceCommand;

        public bool HasUnsavedChanges => _inventoryService.HasUnsavedChanges;

        /// <summary>
        /// Returns a command that clears the filter and then runs innerCommand, always with a null
        /// parameter. CanExecute is delegated to innerCommand, and every CanExecuteChanged of
        /// innerCommand is re-raised on the wrapper, so controls bound to the wrapper enable and
        /// disable together with the service command.
        /// </summary>
        private Command WithClearFilterFirst(ICommand innerCommand)
        {
            var command = new Command(o =>
            {
                ClearFilter.Execute(null);
                innerCommand.Execute(null);
            }, innerCommand.CanExecute);
            innerCommand.CanExecuteChanged += (sender, args) => command.RaiseCanExecuteChanged();
            return command;
        }

        /// <summary>
        /// Same shape as WithClearFilterFirst, but sets SelectedItem to null first. For
        /// AddNewDeviceCommand the wrappers nest, giving the order: clear the selection, clear the
        /// filter, run the service command.
        /// </summary>
        private Command WithDeselectAllFirst(ICommand innerCommand)
        {
            var command = new Command(o =>
            {
                SelectedItem = null;
                innerCommand.Execute(null);
            }, innerCommand.CanExecute);
            innerCommand.CanExecuteChanged += (sender, args) => command.RaiseCanExecuteChanged();
            return command;
        }

        private void OnInventoryServicePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Rebuilding happens before the event is forwarded, so a consumer reacting to
            // CurrentInventory already finds the new ColumnCollection and ItemsView.
            if (args.PropertyName == nameof(_inventoryService.CurrentInventory))
            {
                RefreshInventory();
            }

            // Bubble up the same event to our own consumers
            PropertyChanged(this, args);
        }

        private void RefreshInventory()
        {
            UpdateColumns(_inventoryService.CurrentInventory);
            UpdateItemsView(_inventoryService.CurrentInventory);
        }

        private void UpdateColumns(IInventory currentInventory)
        {
            // Creates one text column per column descriptor, in descriptor order; the collection
            // is null when no inventory is open.
            ColumnCollection = currentInventory == null
                ? null
                : new ObservableCollection<DataGridColumn>(currentInventory.SheetDescriptor.ColumnDescriptors
                    .Select(CreateDatagridColumn));
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(ColumnCollection)));
        }

        private  void UpdateItemsView(IInventory currentInventory)
        {
            ItemsView = currentInventory == null ? null : CreateCollectionView();
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(ItemsView)));
        }

        private CollectionView CreateCollectionView()
        {
            // GetDefaultView returns the view WPF shares for this collection, so the predicate set
            // here applies to every binding that uses the default view of ObserableItems.
            var view = (CollectionView) CollectionViewSource.GetDefaultView(_inventoryService.CurrentInventory.ObserableItems);
            // The predicate is attached only if the service reports no unsaved changes at the
            // moment the view is built.
            if (!_inventoryService.HasUnsavedChanges)
            {
                view.Filter = FilterInventoryItem;
            }

            return view;
        }

        private bool FilterInventoryItem(object obj)
        {
            // Null entries and a blank filter let every item through.
            if (obj == null || string.IsNullOrWhiteSpace(_filter))
            {
                return true;
            }
            var inventoryItem = (IInventoryItem)obj;

            // An item passes when any of its text fields, either date rendered with the current
            // culture, or any custom-column value contains the filter text. Example: the filter
            // "smi" passes an item whose ClientName is "Smith".
            if (MatchesFilter(inventoryItem.ClientFirstName)
                ||
                MatchesFilter(inventoryItem.ClientName)
                ||
                MatchesFilter(inventoryItem.DeviceType)
                ||
                MatchesFilter(inventoryItem.DisplayName)
                ||
                MatchesFilter(inventoryItem.FirmwareVersion)
                ||
                MatchesFilter(inventoryItem.School)
                ||
                MatchesFilter(inventoryItem.SerialNumber)
                ||
                MatchesFilter(inventoryItem.Side)
                ||
                MatchesFilter(inventoryItem.Teacher)
                ||
                MatchesFilter(inventoryItem.TrackingNumber)
                ||
                MatchesFilter(inventoryItem.Notes)
                ||
                (inventoryItem.PurchaseDate.HasValue && MatchesFilter(inventoryItem.PurchaseDate.Value.ToString((IFormatProvider)System.Globalization.CultureInfo.CurrentCulture)))
                ||
                (inventoryItem.WarrantyDate.HasValue && MatchesFilter(inventoryItem.WarrantyDate.Value.ToString((IFormatProvider)System.Globalization.CultureInfo.CurrentCulture)))
                ||
                inventoryItem.CustomColumns.Any(c => MatchesFilter(c.Value))
                )
            {
                return true;
            }

            return false;

        }

        private bool MatchesFilter(string value)
        {
            // Uses the current culture's comparison and ignores case. A null field never matches,
            // and IndexOf returns -1 when the filter text is absent.
            return value != null &&
                   System.Globalization.CultureInfo.CurrentCulture.CompareInfo.IndexOf(value, _filter, System.Globalization.CompareOptions.IgnoreCase) >=
                   0;
        }

        private DataGridTextColumn CreateDatagridColumn(IColumnDescriptor columnDescriptor)
        {
            // Custom columns are reached through the item's CustomColumns indexer, other columns
            // by property name. For example, a custom column named "Room" binds to the path
            // "CustomColumns[Room]".
            var binding = new Binding(columnDescriptor.IsCustomColumn
                                            ? $"CustomColumns[{columnDescriptor.ColumnName}]"
                                            : columnDescriptor.ColumnName);
            // Date columns show only the short-date part, through LocalDateConverter.
            if (columnDescriptor.IsDate)
            {
                binding.Converter = new LocalDateConverter();
            }
            return new DataGridTextColumn
                {
                    Header = columnDescriptor.ColumnDisplayName,
                    Binding = binding,
                };
        }

        private void ApplyFilter()
        {
            // Re-runs the view's predicate over all items; does nothing while no inventory is
            // open.
            ItemsView?.Refresh();
        }

        /// <summary>
        /// Looked up through the translation manager on every read rather than cached.
        /// </summary>
        public string Title => _translationManager.Translate(@"DMFirmwareUpgradeApp.UserInterface.Views.EquipmentInventory.EquipmentInventoryView.Header").ToString();
        public MainTabIcon TabIcon { get; } = MainTabIcon.Inventory;
    }
}
