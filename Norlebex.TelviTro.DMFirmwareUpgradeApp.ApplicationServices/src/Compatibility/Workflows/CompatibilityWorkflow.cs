/*
 * Concrete compatibility wizard. It passes its dependencies to the engine base and, when run,
 * opens the wizard screen through the controller and drives the stage engine inside it. The object
 * returned by CreateScreen is disposed when RunEngine returns or throws, so the screen lives only
 * as long as the engine run. Initialize just marks the workflow as initialized.
 */
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Workflows;
using Norlebex.Chinook.UiFramework.Workflows;
using Norlebex.TelviTro.Platform.Tasks.Device;
using Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Tools;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.ApplicationServices.Compatibility.Workflows
{
    public class CompatibilityWorkflow : CompatibilityWorkflowEngine
    {
        private readonly ICompatibilityWorkflowController _compatibilityWorkflowController;

        public CompatibilityWorkflow(ILogService logService,
                                     IWorkflowWithBackgroundTaskContext engineContext,
                                     ICompatibilityWorkflowController compatibilityWorkflowController,
                                     CompatibilityStageFactory compatibilityStageFactory,
                                     IDeviceFirmwareService deviceFirmwareService,
                                     IToolsService toolsService)
            : base(logService, engineContext, compatibilityStageFactory, deviceFirmwareService, toolsService)
        {
            _compatibilityWorkflowController = Guard.ArgumentNotNull(compatibilityWorkflowController, nameof(compatibilityWorkflowController));
        }

        protected override WorkflowResult RunInternal()
        {
            // The controller receives the engine itself, which implements ICompatibilityWizard and
            // IEngineContext.
            using (_compatibilityWorkflowController.CreateScreen(this))
            {
                return RunEngine();
            }
        }

        public void Initialize()
        {
            SetAsInitialized();
        }
    }
}
