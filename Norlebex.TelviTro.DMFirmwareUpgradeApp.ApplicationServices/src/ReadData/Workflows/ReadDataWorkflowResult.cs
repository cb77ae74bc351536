/*
 * Immutable outcome of a read-data workflow: a WorkflowResult plus, on success, the device data.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public struct ReadDataWorkflowResult
	{
		public static ReadDataWorkflowResult Successful(IDeviceDataInfo deviceDataInfo)
		{
			return new ReadDataWorkflowResult(deviceDataInfo, WorkflowResult.Successful);
		}

		/// <summary>
		/// Canceled carries null data. The DeviceDataInfo getter asserts a successful result before
		/// returning, so reading it from Canceled trips the assertion.
		/// </summary>
		public static readonly ReadDataWorkflowResult Canceled = new ReadDataWorkflowResult(null, WorkflowResult.Canceled);

		private readonly IDeviceDataInfo _deviceDataInfo;

		private readonly WorkflowResult _result;

		private ReadDataWorkflowResult(IDeviceDataInfo deviceDataInfo, WorkflowResult result)
		{
			_deviceDataInfo = deviceDataInfo;
			_result = result;
		}

		public WorkflowResult Result
		{
			get { return _result; }
		}

		public IDeviceDataInfo DeviceDataInfo
		{
			get
			{
				Guard.AssertIsTrue(_result == WorkflowResult.Successful);
				return _deviceDataInfo;
			}
		}
	}
}
