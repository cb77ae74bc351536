/*
 * Shared state machine behind the DM and USB upgrade wizards. The constructor builds one stage
 * object per EngineStage value through the injected factory. Each step looks up the current stage
 * and lets it process this engine, which serves as the stage context. Stages report their outcome
 * by writing to the context. The detected device, failure reason, firmware list and install
 * progress land in info objects that the wizard exposes to the UI. The Continue, Cancel and Cancel
 * Detection commands feed user actions back to the base engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Norlebex.Chinook.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Upgrade.Workflows
{
	public abstract class UpgradeWorkflowEngine : StateMachineWorkflowEngineBase<WorkflowResult, EngineStage, UserAction>,
	                                              IUpgradeWizard, IEngineContext
	{
		#region Construction

		/// <summary>
		/// The stages handed to the base as the main sequence; DisplayFailure is left out.
		/// </summary>
		private static readonly EngineStage[] MajorStages =
			{
				EngineStage.Prepare, EngineStage.DetectDevice, EngineStage.SelectFirmware, EngineStage.InstallFirmware,
				EngineStage.Finish
			};

		private readonly Dictionary<EngineStage, IEngineStage> m_Stages;

		private readonly Command m_ContinueCommand;
		private readonly Command m_CancelCommand;
		private readonly Command m_CancelDetectionCommand;
		private readonly DetectInfo m_DetectInfo;
		private readonly DeviceInfo m_DeviceInfo;
		private readonly FailureInfo m_FailureInfo;
		private readonly FirmwareInfo m_FirmwareInfo;
		private readonly IDeviceFirmwareService m_DeviceFirmwareService;
		private readonly InstallFirmwareProgressInfo m_InstallFirmwareProgressInfo;

		private IDevice m_Device;

		protected UpgradeWorkflowEngine(ILogService logService, IWorkflowWithBackgroundTaskContext engineContext,
		                                IStageFactory stageFactory, IDeviceFirmwareService deviceFirmwareService)
			: base(logService, engineContext, MajorStages, EngineStage.Prepare)
		{
			m_Stages = new Dictionary<EngineStage, IEngineStage>();

			// Every enum value is created up front, so the factory must handle all of them or
			// construction fails.
			foreach (var stageEnum in Enum.GetValues(typeof(EngineStage)).Cast<EngineStage>())
			{
				var stage = stageFactory.CreateStage(stageEnum);
				m_Stages.Add(stageEnum, stage);
			}

			m_DeviceFirmwareService = Guard.ArgumentNotNull(deviceFirmwareService, "deviceFirmwareService");

			m_ContinueCommand = new Command(Continue, CanContinue);
			m_CancelCommand = new Command(Cancel, CanCancel);
			m_CancelDetectionCommand = new Command(CancelDetection, CanCancelDetection);

			m_DetectInfo = new DetectInfo();
			m_DeviceInfo = new DeviceInfo();
			m_FailureInfo = new FailureInfo();
			m_FirmwareInfo = new FirmwareInfo();
			m_InstallFirmwareProgressInfo = new InstallFirmwareProgressInfo();
		}

		#endregion

		#region StateMachineWorkflowEngineBase<UpgradeResult,EngineStage,UserAction> Members

		protected override ProcessResult ProcessCurrentStage()
		{
			var result = m_Stages[CurrentStage].Process(this);
			// Stages return the shared result type, which is unwrapped into the base engine's
			// ProcessResult.
			return result.Unwrap<ProcessResult>();
		}

		#endregion

		#region IUpgradeWizard Members

		public ICommand ContinueCommand
		{
			get { return m_ContinueCommand; }
		}

		private bool CanContinue(object parameter)
		{
			return true;
		}

		private void Continue(object parameter)
		{
			if (CanContinue(parameter))
			{
				SetUserAction(UserAction.Continue);
			}
		}

		public ICommand CancelCommand
		{
			get { return m_CancelCommand; }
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

		public ICommand CancelDetectionCommand
		{
			get { return m_CancelDetectionCommand; }
		}

		private bool CanCancelDetection(object parameter)
		{
			// Cancel detection is offered only while the DetectDevice stage is current and before
			// a request has been made, so a second request is refused.
			var canCancelDetection = CurrentStage == EngineStage.DetectDevice && !m_DetectInfo.IsCancelDetectionRequested;
			return canCancelDetection;
		}

		private void CancelDetection(object parameter)
		{
			if (CanCancelDetection(parameter))
			{
				m_DetectInfo.IsCancelDetectionRequested = true;
				// Setting the flag has just changed the predicate's answer, so bound controls are
				// told to query it again and disable the button.
				m_CancelDetectionCommand.RaiseCanExecuteChanged();
			}
		}

		public IDetectInfo DetectInfo
		{
			get { return m_DetectInfo; }
		}

		public IDeviceInfo DeviceInfo
		{
			get { return m_DeviceInfo; }
		}

		public IFailureInfo FailureInfo
		{
			get { return m_FailureInfo; }
		}

		public bool IsRogerUpgraderObsolete { get; private set; }

		public IFirmwaresInfo FirmwaresInfo
		{
			get { return m_FirmwareInfo; }
		}

		public IInstallFirmwareProgressInfo InstallFirmwareProgressInfo
		{
			get { return m_InstallFirmwareProgressInfo; }
		}

		public IDevice Device
		{
			set
			{
				// DeviceInfo is refreshed before the field is stored, so the UI-facing info and
				// the raw device are updated together.
				m_DeviceInfo.Update(value);
				m_Device = value;
			}
			get { return m_Device; }
		}

		public object FailureReason
		{
			set { m_FailureInfo.Failure = value; }
		}

		#endregion

		#region IEngineContext Members

		void IEngineContext.AssessRogerUpgraderObsolescence(IDevice device)
		{
			// The result comes from the firmware service for the given device and is exposed to
			// the UI through IsRogerUpgraderObsolete.
			IsRogerUpgraderObsolete = m_DeviceFirmwareService.IsCallingApplicationObsolete(device);
		}

		public bool IsCancelDetectionRequested
		{
			get { return m_DetectInfo.IsCancelDetectionRequested; }
		}

		public bool IsRelayDetected
		{
			set { m_DetectInfo.IsRelayDetected = value; }
		}

		public Firmware SelectedFirmware
		{
			get
			{
				// The firmware list's current item is the user's choice. With none selected, this
				// returns null.
				var selectedFirmware = m_FirmwareInfo.Firmwares.CurrentItem;
				return selectedFirmware == null ? null : selectedFirmware.Firmware;
			}
		}

		public void SetValidFirmwares(IList<Firmware> validFirmwares)
		{
			// Uses the device stored by the detection stage, so this must run after Device is set.
			m_FirmwareInfo.Update(validFirmwares, m_Device);
		}

		public void UpdateInstallFirmwareProgress(double progress, string message)
		{
			m_InstallFirmwareProgressInfo.Progress = progress;
			m_InstallFirmwareProgressInfo.Message = message;
		}

		#endregion
	}
}
