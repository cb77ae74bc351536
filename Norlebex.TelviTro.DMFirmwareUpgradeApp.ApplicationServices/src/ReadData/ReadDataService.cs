/*
 * Exposes two commands that each start a read-data workflow, one for USB devices and one for DM
 * devices, built through the injected workflow factory. Each command has its own RunningState, and
 * its can-execute test is false while that state is running. A change of the state re-raises
 * CanExecuteChanged so bound controls refresh. The execute handler creates the workflow, then
 * marks the state as running around Initialize and Run, and the using block disposes the mark when
 * Run returns or throws. The two pairs share no state, so a USB read and a DM read each block only
 * their own command.
 */
using System.Windows.Input;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Dm;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows.Usb;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData
{
	public class ReadDataService : IReadDataService
	{
		private readonly IWorkflowFactory _workflowFactory;

		private readonly RunningState _readDataFromUsbDeviceRunningState;

		private readonly Command _readDataFromUsbDevice;

		private readonly RunningState _readDataFromDmDeviceRunningState;

		private readonly Command _readDataFromDmDevice;

		#region Ctor
		public ReadDataService(IWorkflowFactory workflowFactory)
		{
			_workflowFactory = Guard.ArgumentNotNull(workflowFactory, "workflowFactory");

			_readDataFromUsbDeviceRunningState = new RunningState();
			_readDataFromUsbDevice = new Command(InitiateReadDataFromUsbDeviceWorkflow,
				m => !_readDataFromUsbDeviceRunningState.IsRunning);
			// Without this subscription the command would keep its first can-execute answer and
			// stay enabled during a run.
			_readDataFromUsbDeviceRunningState.IsRunningChanged += () => { _readDataFromUsbDevice.RaiseCanExecuteChanged(); };

			_readDataFromDmDeviceRunningState = new RunningState();
			_readDataFromDmDevice = new Command(InitiateReadDataFromDmDeviceWorkflow,
				m => !_readDataFromDmDeviceRunningState.IsRunning);
			_readDataFromDmDeviceRunningState.IsRunningChanged += () => { _readDataFromDmDevice.RaiseCanExecuteChanged(); };
		}
		#endregion

		#region Workflows
		public ICommand InitiateReadDataFromUsbDeviceWorkflowCommand
		{
			get { return _readDataFromUsbDevice; }
		}

		public ICommand InitiateReadDataFromDmDeviceWorkflowCommand
		{
			get { return _readDataFromDmDevice; }
		}
		#endregion

		#region Read Data

		private void InitiateReadDataFromUsbDeviceWorkflow(object parameter)
		{
			// The workflow is created before the running mark, so a failure in the factory leaves
			// the command enabled.
			var readDataWorkflow =
				_workflowFactory.CreateWorkflow<IReadDataFromUsbDeviceWorkflow>();

			using (_readDataFromUsbDeviceRunningState.MarkAsRunning())
			{
				readDataWorkflow.Initialize(Workflows.Usb.ReadDataWorkflowMode.ReadData);
				readDataWorkflow.Run();
			}
		}

		private void InitiateReadDataFromDmDeviceWorkflow(object parameter)
		{
			var readDataWorkflow =
				_workflowFactory.CreateWorkflow<IReadDataFromDmDeviceWorkflow>();

			using (_readDataFromDmDeviceRunningState.MarkAsRunning())
			{
				readDataWorkflow.Initialize(Workflows.Usb.ReadDataWorkflowMode.ReadData);
				readDataWorkflow.Run();
			}
		}
		#endregion

	}

}
