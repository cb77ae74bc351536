/*
 * Manages the life cycle of the one inventory being edited: create, open, save, save as and close,
 * plus adding, deleting and detecting devices. Each ICommand forwards to the current state of a
 * private state machine with three states: closed, opened unmodified and opened modified. The
 * state decides whether to call the matching Do method and which state comes next. Edits inside
 * the inventory flow back through the handlers set in ReplaceInventory to InventoryModified, which
 * moves an unmodified inventory to the modified state. Every transition re-evaluates the commands'
 * CanExecute, and unsaved changes are offered for saving before close, new, open or window
 * shutdown.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.EquipmentInventory
{
    public class InventoryService : IInventoryService, INotifyPropertyChanged
    {
        /// <summary>
        /// Called again on each create and open, so every loaded inventory gets its own repository.
        /// </summary>
        private readonly Func<IInventoryRepository> _inventoryRepositoryCreator;
        private readonly IWorkflowFactory _workflowFactory;
        private readonly IInventoryServiceUserSettings _userSettings;
        private readonly Command _createNewInventoryCommand;
        private readonly Command _openInventoryCommand;
        private readonly Command _saveInventoryCommand;
        private readonly Command _saveAsInventoryCommand;
        private readonly Command _closeInventoryCommand;
        private readonly Command _addNewDeviceCommand;
        private readonly Command _deleteSelectedDevicesCommand;
        private readonly Command _detectUsbDeviceCommand;
        private readonly Command _detectDmDeviceCommand;
        /// <summary>
        /// Built in the constructor before any command, because every command reads its current
        /// state.
        /// </summary>
        private readonly StateMachineDriver _stateMachine;

        private IInventoryRepository _currentRepository;
        /// <summary>
        /// Starts as the empty association, so CurrentInventory and AssociatedFile can be read
        /// before anything has been opened.
        /// </summary>
        private InventoryFileAssociation _currentInventory = InventoryFileAssociation.Empty;
        private bool _hasUnsavedChanges;
        private IEditableInventoryItem _selectedItem;
        /// <summary>
        /// Marks a device detection in progress. While it runs, both detect commands are disabled.
        /// </summary>
        private readonly RunningState _readDataFromDeviceRunningState = new RunningState();

        public event PropertyChangedEventHandler PropertyChanged = (c, e) => { };

        public InventoryService(Func<IInventoryRepository> inventoryRepositoryCreator, IWorkflowFactory workflowFactory, IInventoryServiceUserSettings userSettings, IApplicationEventBus applicationEventBus)
        {
            _inventoryRepositoryCreator = inventoryRepositoryCreator;
            _workflowFactory = workflowFactory;
            _userSettings = userSettings;
            _stateMachine = new StateMachineDriver(this);
            // Each transition re-evaluates CanExecute for every command that depends on state.
            _stateMachine.StateChanged += (sender, args) => RaiseCanExecuteChanged();
            // Create and open have no CanExecute condition, so they stay enabled in every state,
            // and the current state decides what they do.
            _createNewInventoryCommand = new Command(
                o => _stateMachine.CurrentState.CreateNew());
            _openInventoryCommand = new Command(
                o => _stateMachine.CurrentState.Open(null));
            // Save needs both unsaved changes and a known file, so a new inventory without a file
            // can only be saved through save as.
            _saveInventoryCommand = new Command(
                o => _stateMachine.CurrentState.Save(false),
                o => _stateMachine.IsIn<OpenedModifiedState>() && _currentInventory.IsAssociatedToFile);
            _saveAsInventoryCommand = new Command(
                o => _stateMachine.CurrentState.Save(true),
                o => IsInventoryOpen);
            _closeInventoryCommand = new Command(
                o => _stateMachine.CurrentState.Close(),
                o => IsInventoryOpen);
            _addNewDeviceCommand = new Command(
                o => _stateMachine.CurrentState.AddNewDevice(),
                o => IsInventoryOpen);
            // Also refreshed by SelectedItem and by the inventory's SelectionChanged, because the
            // selection can change without any state change.
            _deleteSelectedDevicesCommand = new Command(
                o => _stateMachine.CurrentState.DeleteSelectedDevices(),
                o => IsInventoryOpen && _currentInventory.Inventory.HasSelectedItems);
            _detectUsbDeviceCommand = new Command(
                o => _stateMachine.CurrentState.AddDetectedDevice(DeviceDetectionSource.Usb),
                o => IsInventoryOpen && !_readDataFromDeviceRunningState.IsRunning);
            _detectDmDeviceCommand = new Command(
                o => _stateMachine.CurrentState.AddDetectedDevice(DeviceDetectionSource.Dm),
                o => IsInventoryOpen && !_readDataFromDeviceRunningState.IsRunning);
            _readDataFromDeviceRunningState.IsRunningChanged += () => _detectUsbDeviceCommand.RaiseCanExecuteChanged();
            _readDataFromDeviceRunningState.IsRunningChanged += () => _detectDmDeviceCommand.RaiseCanExecuteChanged();

            applicationEventBus.MainWindowClosing += HandleMainWindowClosing;
            // This call must come last. A successful open causes a transition, which raises
            // StateChanged and touches every command, so all commands must already exist.
            OpenInventoryFromPreviousSession(userSettings);
        }

        /// <summary>
        /// Only format and readability failures are swallowed, which leaves the service in
        /// ClosedState with no inventory. Any other exception from the load escapes the
        /// constructor.
        /// </summary>
        private void OpenInventoryFromPreviousSession(IInventoryServiceUserSettings userSettings)
        {
            if (userSettings.LastOpenedInventory != null)
            {
                try
                {
                    _stateMachine.CurrentState.Open(userSettings.LastOpenedInventory);
                }
                catch (InventoryFileFormatException)
                {
                }
                catch (InventoryFileNotReadableException)
                {
                }
            }
        }

        public ICommand CreateNewInventoryCommand { get { return _createNewInventoryCommand; } }

        public ICommand OpenInventoryCommand { get { return _openInventoryCommand; } }

        public ICommand SaveInventoryCommand { get { return _saveInventoryCommand; } }

        public ICommand SaveAsInventoryCommand { get { return _saveAsInventoryCommand; } }

        public ICommand CloseInventoryCommand { get { return _closeInventoryCommand; } }

        public ICommand AddNewDeviceCommand { get { return _addNewDeviceCommand; } }

        public ICommand DeleteSelectedDevicesCommand { get { return _deleteSelectedDevicesCommand; } }

        public ICommand DetectUsbDeviceCommand { get { return _detectUsbDeviceCommand; } }

        public ICommand DetectDmDeviceCommand { get { return _detectDmDeviceCommand; } }

        public IInventory CurrentInventory { get { return _currentInventory.Inventory; } }

        public System.IO.FileInfo AssociatedFile { get { return _currentInventory.AssociatedFile; } }

        /// <summary>
        /// Set only by the enter and exit actions of OpenedModifiedState.
        /// </summary>
        public bool HasUnsavedChanges
        {
            get { return _hasUnsavedChanges; }
            private set
            {
                _hasUnsavedChanges = value;
                PropertyChanged.Notify(this, "HasUnsavedChanges");
            }
        }

        public IEditableInventoryItem SelectedItem
        {
            get { return _selectedItem; }
            // Also refreshes the delete command's CanExecute, besides raising the property change.
            set
            {
                _selectedItem = value;
                PropertyChanged.Notify(this, "SelectedItem");
                _deleteSelectedDevicesCommand.RaiseCanExecuteChanged();
            }
        }

        private bool IsInventoryOpen
        {
            // Both opened states count as open.
            get { return !_stateMachine.IsIn<ClosedState>(); }
        }

        /// <summary>
        /// Replaces the repository and the inventory without asking about unsaved changes.
        /// OpenedModifiedState asks before calling this.
        /// </summary>
        private void DoCreateNewInventory()
        {
            _currentRepository = _inventoryRepositoryCreator();
            ReplaceInventory(InventoryFileAssociation.CreateWithoutFile(new Inventory()));
        }

        private WorkflowResult DoOpenInventory(System.IO.FileInfo preselectedFile)
        {
            _currentRepository = _inventoryRepositoryCreator();
            // A preselected file is loaded directly, with no workflow. Otherwise the open workflow
            // picks the file and returns null when it is abandoned, which ends as Aborted and
            // leaves the current inventory association in place.
            var inventoryFileAssociation = preselectedFile == null ? _workflowFactory.CreateWorkflow<IOpenInventoryWorkflow>().Initialize(_currentRepository).Run() : InventoryFileAssociation.CreateWithFile(_currentRepository.LoadInventory(preselectedFile), preselectedFile);
            if (inventoryFileAssociation != null)
            {
                ReplaceInventory(inventoryFileAssociation);
                return WorkflowResult.Successful;
            }
            return WorkflowResult.Aborted;
        }

        /// <summary>
        /// Runs only as ClosedState's enter action. That state is entered only from an opened
        /// state, so _currentRepository has already been set by a create or an open. Clearing
        /// LastOpenedInventory means OpenInventoryFromPreviousSession finds nothing to reopen.
        /// </summary>
        private void DoCloseInventory()
        {
            _userSettings.LastOpenedInventory = null;
            ReplaceInventory(InventoryFileAssociation.Empty);
            if (_currentInventory != null) { _currentRepository.CloseInventory(); }
        }

        /// <summary>
        /// forceNewFile is true for save as. On success, the association returned by the workflow,
        /// which may name a new file, becomes current.
        /// </summary>
        private WorkflowResult DoSaveInventory(bool forceNewFile)
        {
            var saveWorkflow = _workflowFactory.CreateWorkflow<ISaveInventoryWorkflow>().Initialize(_currentRepository, _currentInventory, forceNewFile);
            var saveWorkflowResult = saveWorkflow.Run();
            return UpdateInventoryAssociation(saveWorkflowResult);
        }

        /// <summary>
        /// In OpenedModifiedState, only a Successful result lets Close, CreateNew or Open continue.
        /// The window-closing handler blocks only on Canceled. On success, the association the
        /// workflow returns replaces the current one.
        /// </summary>
        private WorkflowResult DoAskSaveChanges()
        {
            var saveWorkflow = _workflowFactory.CreateWorkflow<IAskSaveChangesWorkflow>().Initialize(_currentRepository, _currentInventory);
            var saveWorkflowResult = saveWorkflow.Run();
            return UpdateInventoryAssociation(saveWorkflowResult);
        }

        private void DoAddNewDevice()
        {
            IEditableInventoryItem item = _currentInventory.Inventory.AddEmpty();
            SelectedItem = item;
        }

        private WorkflowResult DoDeleteSelectedDevices()
        {
            // The workflow performs the deletion. Its result tells OpenedNotModifiedState whether
            // to move to the modified state.
            var selectedUnitsWorkflow = _workflowFactory.CreateWorkflow<IDeleteSelectedDevicesWorkflow>().Initialize(_currentInventory);
            WorkflowResult deleteSelectedItemsWorkflowResult = selectedUnitsWorkflow.Run();
            return deleteSelectedItemsWorkflowResult;
        }

        private WorkflowResult DoAddDetectedDevice(DeviceDetectionSource source)
        {
            WorkflowResult result;
            // While this block runs, the running state keeps both detect commands disabled.
            using (_readDataFromDeviceRunningState.MarkAsRunning())
            {
                var detectUnitWorkflow = _workflowFactory.CreateWorkflow<IDetectAndAddDeviceWorkflow>().Initialize(_currentInventory, source);
                DetectDeviceWorkflowResult detectResult = detectUnitWorkflow.Run();
                // Success selects the newly added entry. A cancelled run that found the device
                // already listed selects that entry instead.
                if (detectResult.Result == WorkflowResult.Successful)
                {
                    SelectedItem = detectResult.NewItem;
                }
                else if (detectResult.Result == WorkflowResult.Canceled && detectResult.ExistingItem != null)
                {
                    // no updating of the properties
                    SelectedItem = detectResult.ExistingItem;
                }
                result = detectResult.Result;
            }
            return result;
        }

        /// <summary>
        /// A save that does not succeed keeps the current association unchanged.
        /// </summary>
        private WorkflowResult UpdateInventoryAssociation(SaveInventoryWorkflowResult result)
        {
            if (result.Result == WorkflowResult.Successful) { ReplaceInventory(result.InventoryFileAssociation); }
            return result.Result;
        }

        /// <summary>
        /// The handlers look up the current state when the event fires, not when they are
        /// subscribed, so after a transition the same handler reaches the new state. An association
        /// without an inventory gets no handlers.
        /// </summary>
        private void ReplaceInventory(InventoryFileAssociation inventoryFileAssociation)
        {
            _currentInventory = inventoryFileAssociation;
            if (_currentInventory.Inventory != null)
            {
                // In OpenedNotModifiedState this moves to OpenedModifiedState. The other states
                // ignore it.
                _currentInventory.Inventory.InventoryChanged += (sender, args) => _stateMachine.CurrentState.InventoryModified();
                _currentInventory.Inventory.SelectionChanged += (sender, args) => _deleteSelectedDevicesCommand.RaiseCanExecuteChanged();
            }
            
            PropertyChanged.Notify(this, "CurrentInventory");
            PropertyChanged.Notify(this, "AssociatedFile");
        }

        /// <summary>
        /// Create and open are left out because they have no CanExecute condition.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            _saveInventoryCommand.RaiseCanExecuteChanged();
            _saveAsInventoryCommand.RaiseCanExecuteChanged();
            _closeInventoryCommand.RaiseCanExecuteChanged();
            _addNewDeviceCommand.RaiseCanExecuteChanged();
            _deleteSelectedDevicesCommand.RaiseCanExecuteChanged();
            _detectUsbDeviceCommand.RaiseCanExecuteChanged();
            _detectDmDeviceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only a modified inventory prompts. A Canceled answer keeps the window open, and any
        /// other result lets it close.
        /// </summary>
        private void HandleMainWindowClosing(object sender, CancelEventArgs e)
        {
            if (_stateMachine.IsIn<OpenedModifiedState>())
            {
                if (DoAskSaveChanges() == WorkflowResult.Canceled)
                {
                    e.Cancel = true;                                                                                                               
                }
            }
        }

        /// <summary>
        /// Starts in ClosedState without running its enter action, so DoCloseInventory is not
        /// called at startup.
        /// </summary>
        private class StateMachineDriver
        {
            private readonly InventoryService _context;
            private AbstractInventoryState _currentState;

            public event EventHandler StateChanged = (c, e) => { };

            public StateMachineDriver(InventoryService context)
            {
                _context = context;
                _currentState = new ClosedState();
                _currentState.SetContext(context, this);
            }

            public IInventoryState CurrentState { get { return _currentState; } }

            /// <summary>
            /// A new state object is made for each transition, so states carry no data from one
            /// transition to the next. The old state's exit action runs before the new state's
            /// enter action. Leaving OpenedModifiedState for ClosedState therefore clears
            /// HasUnsavedChanges before the inventory is closed. StateChanged comes last, so the
            /// CanExecute refresh sees the new state.
            /// </summary>
            public void TransitionTo<TState>() where TState : AbstractInventoryState, new()
            {
                TState newState = new TState();
                newState.SetContext(_context, this);
                _currentState.ExitAction();
                _currentState = newState;
                _currentState.EnterAction();
                StateChanged(this, new EventArgs());
            }

            public bool IsIn<TState>() { return _currentState is TState; }
        }

        /// <summary>
        /// Every operation defaults to doing nothing, so a state silently ignores any operation it
        /// does not override, such as Save or Close in ClosedState. Only a state itself can change
        /// the state, through TransitionTo.
        /// </summary>
        private abstract class AbstractInventoryState : IInventoryState
        {
            /// <summary>
            /// Must be called before the state is used. The driver calls it before any enter
            /// action.
            /// </summary>
            public void SetContext(InventoryService context, StateMachineDriver driver)
            {
                Context = context;
                Driver = driver;
            }

            protected InventoryService Context { get; private set; }
            private StateMachineDriver Driver { get; set; }

            protected void TransitionTo<TTargetState>() where TTargetState : AbstractInventoryState, new()
            {
                Driver.TransitionTo<TTargetState>();
            }

            public virtual void EnterAction() { }

            public virtual void ExitAction() { }

            public virtual void CreateNew() { }

            public virtual void Open(System.IO.FileInfo preselectedFile) { }

            public virtual void Save(bool forceNewFile) { }

            public virtual void Close() { }

            public virtual void AddNewDevice() { }

            public virtual void DeleteSelectedDevices() { }

            public virtual void InventoryModified() { }

            public virtual void AddDetectedDevice(DeviceDetectionSource source) { }
        }

        /// <summary>
        /// No inventory is open, so only CreateNew and Open do anything here.
        /// </summary>
        private class ClosedState : AbstractInventoryState
        {
            public override void EnterAction()
            {
                Context.DoCloseInventory();
            }

            /// <summary>
            /// Creating cannot be abandoned, so it always moves on. An Open that does not succeed
            /// stays closed.
            /// </summary>
            public override void CreateNew()
            {
                Context.DoCreateNewInventory();
                TransitionTo<OpenedNotModifiedState>();
            }

            public override void Open(System.IO.FileInfo preselectedFile)
            {
                if (Context.DoOpenInventory(preselectedFile) == WorkflowResult.Successful)
                {
                    TransitionTo<OpenedNotModifiedState>();
                }
            }
        }

        /// <summary>
        /// With nothing to lose, new and open replace the inventory without asking. Plain save is
        /// enabled only in OpenedModifiedState, so Save arrives here through save as, and a
        /// successful save leaves the state unchanged.
        /// </summary>
        private class OpenedNotModifiedState : AbstractInventoryState
        {
            public override void Close()
            {
                TransitionTo<ClosedState>();
            }

            public override void InventoryModified()
            {
                TransitionTo<OpenedModifiedState>();
            }

            public override void AddNewDevice()
            {
                Context.DoAddNewDevice();
                TransitionTo<OpenedModifiedState>();
            }

            public override void DeleteSelectedDevices()
            {
                if (Context.DoDeleteSelectedDevices() == WorkflowResult.Successful)
                {
                    TransitionTo<OpenedModifiedState>();
                }
            }

            /// <summary>
            /// A cancelled detection that found an existing item only selects that item, so the
            /// state stays unmodified.
            /// </summary>
            public override void AddDetectedDevice(DeviceDetectionSource source)
            {
                if (Context.DoAddDetectedDevice(source) == WorkflowResult.Successful)
                {
                    TransitionTo<OpenedModifiedState>();
                }
            }

            public override void Save(bool forceNewFile)
            {
                Context.DoSaveInventory(forceNewFile);
            }

            /// <summary>
            /// Stays in this state whether or not a file was opened.
            /// </summary>
            public override void Open(System.IO.FileInfo preselectedFile)
            {
                Context.DoOpenInventory(preselectedFile);
            }

            public override void CreateNew()
            {
                Context.DoCreateNewInventory();
            }
        }

        /// <summary>
        /// The enter and exit actions keep HasUnsavedChanges true exactly while this state is
        /// current. InventoryModified is not overridden, because further edits change nothing here.
        /// </summary>
        private class OpenedModifiedState : AbstractInventoryState
        {
            public override void EnterAction()
            {
                Context.HasUnsavedChanges = true;
            }

            public override void ExitAction()
            {
                Context.HasUnsavedChanges = false;
            }

            public override void AddNewDevice()
            {
                Context.DoAddNewDevice();
            }

            public override void DeleteSelectedDevices()
            {
                Context.DoDeleteSelectedDevices();
            }

            public override void AddDetectedDevice(DeviceDetectionSource source)
            {
                Context.DoAddDetectedDevice(source);
            }

            /// <summary>
            /// A save that does not succeed keeps the state, and with it the unsaved flag.
            /// </summary>
            public override void Save(bool forceNewFile)
            {
                if (Context.DoSaveInventory(forceNewFile) == WorkflowResult.Successful)
                {
                    TransitionTo<OpenedNotModifiedState>();
                }
            }

            /// <summary>
            /// Close, CreateNew and Open go ahead only when the save-changes question ends with
            /// Successful.
            /// </summary>
            public override void Close()
            {
                if (Context.DoAskSaveChanges() == WorkflowResult.Successful)
                {
                    TransitionTo<ClosedState>();
                }
            }

            public override void CreateNew()
            {
                if (Context.DoAskSaveChanges() == WorkflowResult.Successful)
                {
                    Context.DoCreateNewInventory();
                    TransitionTo<OpenedNotModifiedState>();
                }
            }

            /// <summary>
            /// If the question succeeds but the open is aborted, the state stays
            /// OpenedModifiedState with the current inventory.
            /// </summary>
            public override void Open(System.IO.FileInfo preselectedFile)
            {
                if (Context.DoAskSaveChanges() == WorkflowResult.Successful)
                {
                    if (Context.DoOpenInventory(preselectedFile) == WorkflowResult.Successful)
                    {
                        TransitionTo<OpenedNotModifiedState>();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the operations that commands and inventory events can send to a state. The enter
        /// and exit actions are absent because only the driver runs them.
        /// </summary>
        private interface IInventoryState
        {
            void CreateNew();
            void Open(System.IO.FileInfo preselectedFile);
            void Save(bool forceNewFile);
            void Close();
            void AddNewDevice();
            void InventoryModified();
            void DeleteSelectedDevices();
            void AddDetectedDevice(DeviceDetectionSource source);
        }
    }
}
