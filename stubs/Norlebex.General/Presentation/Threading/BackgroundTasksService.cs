// Stand-in for the maker's shared Norlebex.General library: runs tasks on their own threads.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Norlebex.General.Core;

namespace Norlebex.General.Presentation.Threading
{
    public class BackgroundTasksService : IBackgroundTasksService
    {
        private readonly IBackgroundTasksLogService _logService;
        private readonly IDispatcher _dispatcher;

        public BackgroundTasksService(IBackgroundTasksLogService logService, IDispatcher dispatcher)
        {
            _logService = Guard.ArgumentNotNull(logService, "logService");
            _dispatcher = Guard.ArgumentNotNull(dispatcher, "dispatcher");
        }

        public IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData)
        {
            Guard.ArgumentNotNull(task, "task");
            var backgroundTask = new BackgroundTask(this, taskName, task, taskData);
            var thread = new Thread(backgroundTask.Run) { IsBackground = true, Name = taskName };
            thread.Start();
            return backgroundTask;
        }

        private sealed class BackgroundTask : IBackgroundTask, IBackgroundTaskUpdate
        {
            private readonly BackgroundTasksService _owner;
            private readonly string _name;
            private readonly Func<IBackgroundTaskUpdate, object> _task;
            private volatile bool _completed;
            private object _result;
            private ExceptionDispatchInfo _exception;

            public BackgroundTask(BackgroundTasksService owner, string name, Func<IBackgroundTaskUpdate, object> task, object taskData)
            {
                _owner = owner;
                _name = name;
                _task = task;
                TaskData = taskData;
            }

            public object TaskData { get; }

            public bool IsCompleted => _completed;

            public void Run()
            {
                _owner._logService.DebugFormat("Background task '{0}' started", _name);
                try
                {
                    _result = _task(this);
                    _owner._logService.DebugFormat("Background task '{0}' finished", _name);
                }
                catch (Exception exception)
                {
                    _owner._logService.Error("Background task '" + _name + "' failed", exception);
                    _exception = ExceptionDispatchInfo.Capture(exception);
                }
                _completed = true;
                _owner._dispatcher.Wake();
            }

            public void EndTask()
            {
                _owner._dispatcher.PushFrameUntil(() => _completed);
                _exception?.Throw();
            }

            public T EndTask<T>()
            {
                EndTask();
                return (T)_result;
            }
        }
    }
}
