/*
 * Drives the read-data wizard as a state machine over EngineStage, with one IEngineStage per enum
 * value built by the stage factory. The base class calls ProcessCurrentStage, which passes the
 * engine itself to the current stage as its IEngineContext. The stage waits for a user action,
 * does its work, and returns either a move to another stage or a finished result. The UI commands
 * feed actions in through SetUserAction, and their can-execute answers come from the current stage
 * or from the detection state. The engine owns the device, read data, detection flags and failure,
 * exposing them to views and to stages through explicit context members.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public abstract class ReadDataWorkflowEngine : StateMachineWorkflowEngineBase<ReadDataWorkflowResult, EngineStage, UserAction>,
		IReadDataWizard, IEngineContext
	{
		/// <summary>
		/// Only these stages are shown as wizard steps; the edit stages map onto DisplayData.
		/// </summary>
		private static readonly EngineStage[] MajorStages = new[]
		{
			EngineStage.Prepare,
			EngineStage.Detect,
			EngineStage.DisplayData
		};

		private readonly Command _continueCommand;

		private readonly Command _cancelCommand;

		private readonly Command _cancelDetectionCommand;

		private readonly Command _editUserCommand;

		private readonly IToolsService _toolsService;

		private readonly Dictionary<EngineStage, IEngineStage> _stages;

		private readonly DeviceDataInfo _deviceData;

		private readonly DetectInfo _detectInfo;

		private readonly FailureInfo _failureInfo;

		private readonly IDeviceFirmwareService _deviceFirmwareService;

		private IDevice _device;

		protected ReadDataWorkflowEngine(ILogService logService, Chinook.UiFramework.Workflows.IWorkflowWithBackgroundTaskContext engineContext,
			IStageFactory stageFactory, IToolsService toolsService, IDeviceFirmwareService deviceFirmwareService)
			: base(logService, engineContext, MajorStages, EngineStage.Prepare)
		{
			_toolsService = Guard.ArgumentNotNull(toolsService, "toolsService");
			Guard.ArgumentNotNull(stageFactory, "stageFactory");
			_deviceFirmwareService = Guard.ArgumentNotNull(deviceFirmwareService, "deviceFirmwareService");
			// Continue asks the current stage, and Cancel is always allowed. EditUser is given no
			// can-execute test.
			_continueCommand = new Command(Continue, CanContinue);
			_cancelCommand = new Command(Cancel, CanCancel);
			_cancelDetectionCommand = new Command(CancelDetection, CanCancelDetection);
			_editUserCommand = new Command(EditUserCommandExecute);

			_deviceData = new DeviceDataInfo();
			_detectInfo = new DetectInfo();
			_failureInfo = new FailureInfo();

			_stages = new Dictionary<EngineStage, IEngineStage>();
			// Every enum value gets a stage from the factory, so the dictionary
			// lookups by CurrentStage always find an entry.
			foreach (EngineStage stage in Enum.GetValues(typeof(EngineStage)))
			{
				_stages.Add(stage, stageFactory.CreateStage(stage));
			}

			// Any property change on the read data re-raises CanExecuteChanged for Continue, so a
			// bound button asks the current stage again.
			_deviceData.PropertyChanged += (sender, args) => { _continueCommand.RaiseCanExecuteChanged(); };
		}

		private void EditUserCommandExecute(object obj)
		{
			SetUserAction(UserAction.EditUser);
		}

		public ICommand ContinueCommand
		{
			get { return _continueCommand; }
		}

		private bool CanContinue(object parameter)
		{
			return _stages[CurrentStage].CanContinue(this);
		}

		private void Continue(object parameter)
		{
			// Checked again at execute time, because a command can be executed without a prior
			// can-execute query.
			if (CanContinue(parameter))
			{
				SetUserAction(UserAction.Continue);
			}
		}

		public ICommand CancelDetectionCommand
		{
			get { return _cancelDetectionCommand; }
		}

		private bool CanCancelDetection(object parameter)
		{
			return CurrentStage == EngineStage.Detect && !_detectInfo.IsCancelDetectionRequested;
		}

		private void CancelDetection(object parameter)
		{
			if (CanCancelDetection(parameter))
			{
				_detectInfo.IsCancelDetectionRequested = true;
				// Example: the first press in Detect finds the flag clear and sets it, after which
				// CanCancelDetection returns false. The button then stays disabled until
				// ProcessCurrentStage clears the flag.
				_cancelDetectionCommand.RaiseCanExecuteChanged();
			}
		}

		public ICommand CancelCommand
		{
			get { return _cancelCommand; }
		}

		private bool CanCancel(object parameter)
		{
			return true;
		}

		private void Cancel(object parameter)
		{
			if (CanCancel(parameter))
			{
				SetUserAction(UserAction.Cancel);
			}
		}

		public ICommand CopyToClipBoardCommad
		{
			get { return _toolsService.CopyDocumentToClipboardCommand; }
		}

		public ICommand PrintCommad
		{
			get { return _toolsService.PrintDocumentCommand; }
		}

		public ICommand EditUserCommand
		{
			get { return _editUserCommand; }
		}

		public IDeviceDataInfo DeviceData
		{
			get { return _deviceData; }
		}

		public IDetectInfo DetectInfo
		{
			get { return _detectInfo; }
		}

		public IFailureInfo FailureInfo
		{
			get { return _failureInfo; }
		}

		public bool IsRogerUpgraderObsolete { get; private set; }

		public abstract ReadDataWorkflowMode Mode { get; }

		protected override ProcessResult ProcessCurrentStage()
		{
			// A cancel request applies to one detection only; clear it once that detection is over.
			if (CurrentStage != EngineStage.Detect && _detectInfo.IsCancelDetectionRequested)
			{
				_detectInfo.IsCancelDetectionRequested = false;
				_cancelDetectionCommand.RaiseCanExecuteChanged();
			}
			// The stage returns the result of its MoveToStage, FinishWorkflow or
			// ThrowInvalidUserAction call on this engine, and Unwrap turns it into the base
			// class's ProcessResult.
			return _stages[CurrentStage].Process(this).Unwrap<ProcessResult>();
		}

		/// <summary>
		/// The edit stages report DisplayData as their wizard step, so the step indicator stays on
		/// the data page while names are edited or written.
		/// </summary>
		protected override EngineStage GetMajorStageForStage(EngineStage stage)
		{
			switch (stage)
			{
				case EngineStage.EditUserNameProgress:
				case EngineStage.EditUserName:
					return EngineStage.DisplayData;
			}

			return base.GetMajorStageForStage(stage);
		}

		#region IEngineContext members

		IDevice IEngineContext.Device
		{
			get { return _device; }
			set { _device = value; }
		}

		/// <summary>
		/// Write-only: the shown stages record a failure here before moving to DisplayFailure, and
		/// views read it through FailureInfo.
		/// </summary>
		object IEngineContext.FailureReason
		{
			set { _failureInfo.Failure = value; }
		}

		/// <summary>
		/// Copies the read values into DeviceData and recomputes IsRogerUpgraderObsolete for the
		/// same device.
		/// </summary>
		void IEngineContext.UpdateDeviceData(IDevice device, DeviceData deviceData)
		{
			_deviceData.Update(device, deviceData);
			IsRogerUpgraderObsolete = _deviceFirmwareService.IsCallingApplicationObsolete(device);
		}

		public string ClientFirstName
		{
			get { return DeviceData.ClientFirstname; }
		}

		public string ClientName
		{
			get { return DeviceData.ClientName; }
		}

		/// <summary>
		/// Writes through the public DeviceData setters, so each change notifies and re-raises
		/// Continue's can-execute. EditUserNameStage uses this to restore the names on Cancel.
		/// </summary>
		public void UpdateClientName(string clientName, string clientFirstName)
		{
			DeviceData.ClientName = clientName;
			DeviceData.ClientFirstname = clientFirstName;
		}

		/// <summary>
		/// Read by the USB detection stage's cancel predicate, so a CancelDetection press reaches a
		/// detection that is still running.
		/// </summary>
		bool IEngineContext.IsCancelDetectionRequested
		{
			get { return _detectInfo.IsCancelDetectionRequested; }
		}

		bool IEngineContext.IsRelayDetected
		{
			set { _detectInfo.IsRelayDetected = value; }
		}

		#endregion
	}
}
