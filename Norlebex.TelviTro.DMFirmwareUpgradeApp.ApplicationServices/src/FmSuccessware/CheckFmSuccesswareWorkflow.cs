/*
 * Workflow that blocks while a process named FM4_Prog is running and asks the controller once on
 * each pass of the loop. A Cancel answer ends with WorkflowResult.Cancel, and any other answer
 * leads to another check of the process list. Once no such process is found, the result is Done.
 */
using System.Diagnostics;
using System.Linq;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware
{
    public class CheckFmSuccesswareWorkflow : WorkflowBase<WorkflowResult>
    {
        private readonly IFmSuccesswareController _fmSuccesswareController;

        public CheckFmSuccesswareWorkflow(ILogService logService, IWorkflowRegistrationManagement workflowRegistrationManagement, IFmSuccesswareController fmSuccesswareController)
            : base(logService, workflowRegistrationManagement)
        {
            _fmSuccesswareController = fmSuccesswareController;

            base.SetAsInitialized();
        }

        protected override WorkflowResult RunInternal()
        {
            while (IsFmSuccesswareRunning())
            {
                var result = _fmSuccesswareController.RequestFmSuccesswareRunning();

                switch (result)
                {
                    case FmSuccesswareResult.Cancel:
                        return WorkflowResult.Cancel;
                }
            }

            return WorkflowResult.Done;
        }

        /// <summary>
        /// Matches on the process name only, so any running process with that name counts.
        /// </summary>
        private static bool IsFmSuccesswareRunning()
        {
            return Process.GetProcessesByName("FM4_Prog").Any();
        }
    }
}
