// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: the workflow context over the
// background task service and the GUI dispatcher.
using System;
using Norlebex.General.Core;
using Norlebex.General.Presentation;
using Norlebex.General.Presentation.Threading;

namespace Norlebex.Chinook.UiFramework.Workflows
{
    public class WorkflowWithBackgroundTaskContext : IWorkflowWithBackgroundTaskContext
    {
        private readonly IBackgroundTasksService _backgroundTasksService;
        private readonly IDispatcher _dispatcher;

        public WorkflowWithBackgroundTaskContext(IBackgroundTasksService backgroundTasksService, IDispatcher dispatcher)
        {
            _backgroundTasksService = Guard.ArgumentNotNull(backgroundTasksService, "backgroundTasksService");
            _dispatcher = Guard.ArgumentNotNull(dispatcher, "dispatcher");
        }

        public IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData)
        {
            return _backgroundTasksService.PerformTaskInBackground(taskName, task, taskData);
        }

        public void DispatchToGuiThread(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        public void WaitUntil(Func<bool> condition)
        {
            _dispatcher.PushFrameUntil(condition);
        }

        public void Signal()
        {
            _dispatcher.Wake();
        }
    }
}
