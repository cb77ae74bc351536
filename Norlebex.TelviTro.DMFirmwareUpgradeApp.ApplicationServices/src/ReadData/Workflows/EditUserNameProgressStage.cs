/*
 * Base stage that writes the edited client names to the device on a background task and blocks on
 * EndTask for its boolean result. A false result records WriteUserNameNotPossible, and a
 * ReadDataException or WriteDataException records its Reason; each case then moves to
 * DisplayFailure. On success the stage returns to Detect, so the device is found and read again.
 */
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.Platform.UiFramework.Workflows;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.ReadData.Workflows
{
	public abstract class EditUserNameProgressStage : IEngineStage
	{
		public IEngineStageResult Process(IEngineContext context)
		{
			try
			{
				bool writeNamesResult = context.PerformTaskInBackground("WriteUserName", WriteNamesToDevice, context).EndTask<bool>();
				if (!writeNamesResult)
				{
					context.FailureReason = ReadDataException.Failure.WriteUserNameNotPossible;
					return context.MoveToStage(EngineStage.DisplayFailure);
				}
				return context.MoveToStage(EngineStage.Detect);
			}
			catch (ReadDataException ex)
			{
				context.FailureReason = ex.Reason;
				return context.MoveToStage(EngineStage.DisplayFailure);
			}
			catch (WriteDataException ex)
			{
				context.FailureReason = ex.Reason;
				return context.MoveToStage(EngineStage.DisplayFailure);
			}
		}

		public bool CanContinue(IEngineContext context)
		{
			return false;
		}

		/// <summary>
		/// Runs on the background task; the context passed as task data supplies the device and
		/// both names.
		/// </summary>
		private object WriteNamesToDevice(IBackgroundTaskUpdate arg)
		{
			var context = (IEngineContext)arg.TaskData;
			return WriteNamesToDevice(context.Device, context.ClientName, context.ClientFirstName);
		}

		protected abstract bool WriteNamesToDevice(IDevice device, string clientName, string clientFirstname);
	}
}
