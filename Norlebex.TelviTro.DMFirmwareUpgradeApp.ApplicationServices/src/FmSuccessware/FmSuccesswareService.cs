/*
 * Creates a fresh CheckFmSuccesswareWorkflow on each call and runs it. True means the workflow
 * ended Done, with no FM4_Prog process left running; Cancel or any other result gives false.
 */
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.FmSuccessware
{
    public class FmSuccesswareService : IFmSuccesswareService
    {
        private readonly IWorkflowFactory _workflowFactory;

        public FmSuccesswareService(IWorkflowFactory workflowFactory)
        {
            _workflowFactory = workflowFactory;
        }

        public bool CheckFmSuccesswareRunning()
        {
            var checkFmSuccesswareWorkflow = _workflowFactory.CreateWorkflow<CheckFmSuccesswareWorkflow>();

            var result = checkFmSuccesswareWorkflow.Run();

            switch (result)
            {
                case WorkflowResult.Done:
                    return true;
                default:
                    return false;
            }
        }
    }
}
