// Stand-in for the maker's shared Norlebex.General library: base of all workflows.
using System;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;

namespace Norlebex.General.Presentation.Workflows
{
    public abstract class WorkflowBase<TResult> : IWorkflow<TResult>
    {
        private bool _initialized;

        protected WorkflowBase(ILogService logService, IWorkflowRegistrationManagement workflowRegistrationManagement)
        {
            LogService = Guard.ArgumentNotNull(logService, "logService");
            Guard.ArgumentNotNull(workflowRegistrationManagement, "workflowRegistrationManagement");
        }

        protected ILogService LogService { get; }

        /// <summary>
        /// Run fails unless the workflow's own initialisation called this first.
        /// </summary>
        protected void SetAsInitialized()
        {
            _initialized = true;
        }

        public TResult Run()
        {
            if (!_initialized)
                throw new InvalidOperationException("Workflow " + GetType().Name + " must be initialized before it runs.");
            LogService.InfoFormat("Workflow {0} started", GetType().Name);
            var result = RunInternal();
            LogService.InfoFormat("Workflow {0} finished: {1}", GetType().Name, result);
            return result;
        }

        protected abstract TResult RunInternal();
    }
}
