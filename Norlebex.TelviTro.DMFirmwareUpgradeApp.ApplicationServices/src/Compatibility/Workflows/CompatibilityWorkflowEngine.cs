/*
 * State-machine engine behind the compatibility wizard. It builds one stage object per
 * EngineStage, starts at the introduction stage, and on each step lets the current stage's Process
 * produce the result. Stages receive the engine as their context and share its device collection,
 * its connection, programming and failure info, and the flags kept here. UI commands do not switch
 * stages themselves; they record a UserAction through SetUserAction for the base state machine.
 * The connection and finish commands also set flags that disable those commands. Any change to the
 * device collection recomputes whether a strategy can be selected.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows.Stages;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.Chinook.UiFramework.Workflows;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.General.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public abstract class CompatibilityWorkflowEngine : StateMachineWorkflowEngineBase<WorkflowResult, EngineStage, UserAction>, ICompatibilityWizard, IEngineContext
    {
        private readonly CompatibilityStageFactory _compatibilityStageFactory;
        private readonly ObservableCollection<IProgrammableDevice> _deviceCollection;
        private readonly FailureInfo _failureInfo;
        private readonly IToolsService _toolsService;
        private readonly IDeviceFirmwareService _deviceFirmwareService;
        private bool _isCancelProgrammingRequested;
        /// <summary>
        /// Filled once in the constructor with one entry per EngineStage value, so the lookup in
        /// ProcessCurrentStage finds every defined stage.
        /// </summary>
        private Dictionary<EngineStage, IEngineStage> _stages;

        /// <summary>
        /// Failure gets a stage object but is not in this list passed to the base.
        /// </summary>
        private static readonly EngineStage[] MajorStages =
        {
            EngineStage.RogerUpgraderIntroduction, EngineStage.Connection, EngineStage.SelectProducts, EngineStage.Programming, EngineStage.Finish
        };

        private Command _cancelConnectionCommand;
        private Command _continueConnectionCommand;
        private Command _finishProgrammingCommand;

        protected CompatibilityWorkflowEngine(ILogService logService,
                                              IWorkflowWithBackgroundTaskContext engineContext,
                                              CompatibilityStageFactory compatibilityStageFactory,
                                              IDeviceFirmwareService deviceFirmwareService,
                                              IToolsService toolsService)
            : base(logService, engineContext, MajorStages, EngineStage.RogerUpgraderIntroduction)
        {
            _compatibilityStageFactory = Guard.ArgumentNotNull(compatibilityStageFactory, nameof(compatibilityStageFactory));
            _deviceFirmwareService = Guard.ArgumentNotNull(deviceFirmwareService, nameof(deviceFirmwareService));
            _toolsService = Guard.ArgumentNotNull(toolsService, nameof(toolsService));

            // Stages are built and initialized before the commands, the info objects and the
            // device collection exist. During a stage's Initialize, ConnectionInfo,
            // ProgrammingInfo, DeviceCollection and the commands are still null.
            InitializeStages();
            InitializeCommands();

            _failureInfo = new FailureInfo();

            ConnectionInfo = new ConnectionInfo();
            ProgrammingInfo = new ProgrammingInfo();

            // UseRoger starts true and IsRogerUpgraderObsolete starts false. Once
            // AssessRogerUpgraderObsolescence sets the flag to true, later calls skip the check.
            UseRoger = true;
            IsRogerUpgraderObsolete = false;

            // Subscribed last, so a collection change can safely write CanUserSelectStrategy on
            // the ConnectionInfo that now exists.
            _deviceCollection = new ObservableCollection<IProgrammableDevice>();
            _deviceCollection.CollectionChanged += DeviceCollectionOnCollectionChanged;
        }

        private void InitializeCommands()
        {
            ContinueCommand = new Command(ContinueCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            BackCommand = new Command(BackCommandExecute);

            // Copy and print reuse the tools service's commands instead of creating new ones.
            CopyToClipBoardCommad = _toolsService.CopyDocumentToClipboardCommand;
            PrintCommad = _toolsService.PrintDocumentCommand;

            // Both connection commands share one CanExecute. After either Cancel or Continue is
            // pressed, both stay disabled until both ConnectionInfo flags are false again.
            _continueConnectionCommand = new Command(ContinueConnectionCommandExecute, GenericConnectionCommandCanExecute);
            _cancelConnectionCommand = new Command(CancelConnectionCommandExecute, GenericConnectionCommandCanExecute);
            _finishProgrammingCommand = new Command(FinishProgrammingCommandExecute, FinishProgrammingCommandCanExecute);
        }

        private void InitializeStages()
        {
            _stages = new Dictionary<EngineStage, IEngineStage>();

            // Enum.GetValues yields every defined EngineStage. If an enum member is added without
            // a factory case, the constructor throws.
            foreach (EngineStage stage in Enum.GetValues(typeof(EngineStage)))
            {
                IEngineStage engineStage = _compatibilityStageFactory.CreateStage(stage);
                _stages.Add(stage, engineStage);
                engineStage.Initialize(this);
            }
        }

        private void BackCommandExecute(object commandParameter)
        {
            SetUserAction(UserAction.Back);
        }

        /// <summary>
        /// Finishing first sets the cancel-programming flag, which disables this command, and then
        /// records Continue. Stages can read that flag through IEngineContext.
        /// </summary>
        private void FinishProgrammingCommandExecute(object commandParameter)
        {
            IsCancelProgrammingRequested = true;
            SetUserAction(UserAction.Continue);
        }

        /// <summary>
        /// Enabled only until finish has been requested once.
        /// </summary>
        private bool FinishProgrammingCommandCanExecute(object commandParameter)
        {
            return IsCancelProgrammingRequested == false;
        }

        /// <summary>
        /// The flag is set before the action is recorded, so whatever consumes the action already
        /// sees it. The CanExecute refresh then disables both connection commands.
        /// </summary>
        private void ContinueConnectionCommandExecute(object commandParameter)
        {
            ConnectionInfo.ContinueConnection = true;
            SetUserAction(UserAction.Continue);
            UpdateConnectioneCanExecute();
        }

        private void CancelConnectionCommandExecute(object commandParameter)
        {
            ConnectionInfo.CancelConnection = true;
            SetUserAction(UserAction.Cancel);
            UpdateConnectioneCanExecute();
        }

        /// <summary>
        /// Returns true only while neither button has been pressed. For example, after Continue,
        /// ContinueConnection is true and both commands report false.
        /// </summary>
        private bool GenericConnectionCommandCanExecute(object commandParameter)
        {
            return ConnectionInfo.CancelConnection == false && ConnectionInfo.ContinueConnection == false;
        }

        private void CancelCommandExecute(object obj)
        {
            SetUserAction(UserAction.Cancel);
        }

        private void ContinueCommandExecute(object obj)
        {
            SetUserAction(UserAction.Continue);
        }

        public ICommand ContinueCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand BackCommand { get; private set; }

        public ICommand CopyToClipBoardCommad { get; private set; }
        public ICommand PrintCommad { get; private set; }
        public ICommand ContinueConnectionCommand
        {
            get { return _continueConnectionCommand; }
        }

        public ICommand CancelConnectionCommand
        {
            get { return _cancelConnectionCommand; }
        }

        public ICommand FinishProgrammingCommand
        {
            get { return _finishProgrammingCommand; }
        }

        public IConnectionInfo ConnectionInfo { get; private set; }
        public IProgrammingInfo ProgrammingInfo { get; private set; }
        public IFailureInfo FailureInfo
        {
            get { return _failureInfo; }
        }

        /// <summary>
        /// The service is asked only while the flag is still false; after one device yields true,
        /// later devices are not assessed. The property is auto-implemented, so the change is
        /// announced by hand.
        /// </summary>
        public void AssessRogerUpgraderObsolescence(IDevice device)
        {
            if (!IsRogerUpgraderObsolete)
            {
                IsRogerUpgraderObsolete = _deviceFirmwareService.IsCallingApplicationObsolete(device);
                OnPropertyChanged(nameof(IsRogerUpgraderObsolete));
            }
        }

        #region IEngineContext

        public bool UseRoger { get; set; }
        public bool IsRogerUpgraderObsolete { get; set; }

        public ICollection<IProgrammableDevice> DeviceCollection
        {
            get { return _deviceCollection; }
        }

        /// <summary>
        /// True when any listed device is in the Incompatible state; an empty collection gives
        /// false. The value is computed on each read and raises no notification of its own.
        /// </summary>
        public bool ShouldShowUpdateWarning
        {
            get { return DeviceCollection.Any(x => x.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Incompatible); }
        }

        /// <summary>
        /// The setter always raises CanExecuteChanged for the finish command. Setting true disables
        /// that command and setting false enables it again.
        /// </summary>
        public bool IsCancelProgrammingRequested
        {
            get { return _isCancelProgrammingRequested; }
            set
            {
                _isCancelProgrammingRequested = value;
                _finishProgrammingCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True once either connection button has been pressed, whether cancel or continue.
        /// </summary>
        public bool IsCancelConnectionRequested
        {
            get { return IsCancelConnectionClicked || IsContinueConnectionClicked; }
        }

        public bool IsCancelConnectionClicked
        {
            get { return ConnectionInfo.CancelConnection; }
        }

        public bool IsContinueConnectionClicked
        {
            get { return ConnectionInfo.ContinueConnection; }
        }
        #endregion

        /// <summary>
        /// Delegates the step to the stage object for CurrentStage and converts that stage's return
        /// value into the base engine's ProcessResult with Unwrap.
        /// </summary>
        protected override ProcessResult ProcessCurrentStage()
        {
            return _stages[CurrentStage].Process().Unwrap<ProcessResult>();
        }

        /// <summary>
        /// Any add, remove, replace or reset recomputes the flag. Strategy choice is offered only
        /// while at least one device is in the Detected state.
        /// </summary>
        private void DeviceCollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            ConnectionInfo.CanUserSelectStrategy = DeviceCollection.Any(x => x.UpgradeInfo.DeviceUpgradeState == DeviceUpgradeState.Detected);
        }

        /// <summary>
        /// The two connection commands share a CanExecute, so both are refreshed together.
        /// </summary>
        private void UpdateConnectioneCanExecute()
        {
            _cancelConnectionCommand.RaiseCanExecuteChanged();
            _continueConnectionCommand.RaiseCanExecuteChanged();
        }
    }
}
