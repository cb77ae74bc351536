/*
 * Exposes a command that builds a fresh compatibility workflow through the workflow factory and
 * runs it synchronously. The running state is marked for the whole of Initialize and Run, and the
 * using block releases the mark even if either call throws.
 */
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Common;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows;
using Norlebex.General.Core;
using Norlebex.General.Presentation.Commands;
using Norlebex.General.Presentation.Workflows;
using System.Windows.Input;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility
{
    public class CompatibilityService : ICompatibilityService
    {
        /// <summary>
        /// Shared across executions of the command. Each run holds the handle returned by
        /// MarkAsRunning until the using block disposes it.
        /// </summary>
        private readonly RunningState _compatibilityWorkflowRunningState;
        private readonly ICommand _startCompatibilityWorkflowCommand;
        private readonly IWorkflowFactory _workfflowFactory;

        public CompatibilityService(IWorkflowFactory workfflowFactory)
        {
            _workfflowFactory = Guard.ArgumentNotNull(workfflowFactory, nameof(workfflowFactory));
            _startCompatibilityWorkflowCommand = new Command(StartAutoCompatibilityWokflowCommandExecute);
            _compatibilityWorkflowRunningState = new RunningState();
        }

        public ICommand StartCompatibilityWorkflowCommand
        {
            get { return _startCompatibilityWorkflowCommand; }
        }

        private void StartAutoCompatibilityWokflowCommandExecute(object obj)
        {
            // Each execution creates a new workflow instance, so wizard state does not carry over
            // between runs. The instance is created before the running mark is taken, and
            // Initialize is called before Run.
            CompatibilityWorkflow upgradeWorkflow = _workfflowFactory.CreateWorkflow<CompatibilityWorkflow>();
            using (_compatibilityWorkflowRunningState.MarkAsRunning())
            {
                upgradeWorkflow.Initialize();
                upgradeWorkflow.Run();
            }
        }
    }
}
