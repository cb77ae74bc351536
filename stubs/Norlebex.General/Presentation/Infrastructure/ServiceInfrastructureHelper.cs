// Stand-in for the maker's shared Norlebex.General library: registers the background task and workflow services.
using Norlebex.General.Presentation.Threading;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.General.Presentation.Infrastructure
{
    public static class ServiceInfrastructureHelper
    {
        public static void RegisterBackgroundTasksService<TLogService>(IDependencyInjectionContainer container)
            where TLogService : IBackgroundTasksLogService
        {
            container.RegisterSingleton<IBackgroundTasksLogService, TLogService>();
            container.RegisterSingleton<IBackgroundTasksService, BackgroundTasksService>();
        }

        public static void RegisterWorkflowInfrastructure(IDependencyInjectionContainer container)
        {
            container.RegisterSingletonInstance<IWorkflowFactory>(new WorkflowFactory(container));
            container.RegisterSingleton<IWorkflowRegistrationManagement, WorkflowRegistrationManagement>();
        }
    }
}
