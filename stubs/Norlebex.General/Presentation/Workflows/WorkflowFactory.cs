// Stand-in for the maker's shared Norlebex.General library: creates workflows through the container.
using Norlebex.General.Core;
using Norlebex.General.Presentation.Infrastructure;

namespace Norlebex.General.Presentation.Workflows
{
    public class WorkflowFactory : IWorkflowFactory
    {
        private readonly IDependencyInjectionContainer _container;

        public WorkflowFactory(IDependencyInjectionContainer container)
        {
            _container = Guard.ArgumentNotNull(container, "container");
        }

        public T CreateWorkflow<T>()
        {
            return _container.Resolve<T>();
        }
    }

    public class WorkflowRegistrationManagement : IWorkflowRegistrationManagement
    {
    }
}
