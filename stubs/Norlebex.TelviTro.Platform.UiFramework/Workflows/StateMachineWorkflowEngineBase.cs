// Stand-in for the maker's shared Norlebex.TelviTro.Platform.UiFramework library: a workflow run as a
// state machine of stages on the GUI thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Norlebex.Chinook.UiFramework.Workflows;
using Norlebex.Chinook.UiFramework.Workflows.Wizards;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.Presentation.Threading;
using Norlebex.General.Presentation.Workflows;

namespace Norlebex.TelviTro.Platform.UiFramework.Workflows
{
    /// <summary>
    /// RunEngine processes the current stage until a stage finishes the workflow. Stages wait for the
    /// user and for background tasks in nested dispatcher frames, so the GUI stays live meanwhile.
    /// </summary>
    public abstract class StateMachineWorkflowEngineBase<TResult, TStage, TUserAction> : WorkflowBase<TResult>,
        IWorkflowStateMachineContext<TResult, TStage, TUserAction>, IEngineBasedWizard<TStage>
    {
        private readonly IWorkflowWithBackgroundTaskContext _context;
        private readonly TStage[] _majorStages;
        private readonly TStage _initialStage;
        private TStage _currentStage;
        private TStage _currentMajorStage;
        private bool _isWaitingForUserAction;
        private bool _hasUserAction;
        private TUserAction _userAction;

        /// <summary>
        /// majorStages may be null (no steps shown).
        /// </summary>
        protected StateMachineWorkflowEngineBase(ILogService logService, IWorkflowWithBackgroundTaskContext context,
            TStage[] majorStages, TStage initialStage)
            : base(logService, context)
        {
            _context = Guard.ArgumentNotNull(context, "context");
            _majorStages = majorStages ?? new TStage[0];
            _initialStage = initialStage;
            _currentStage = initialStage;
            _currentMajorStage = initialStage;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TStage CurrentStage
        {
            get { return _currentStage; }
        }

        public TStage CurrentMajorStage
        {
            get { return _currentMajorStage; }
        }

        public IEnumerable<TStage> Steps
        {
            get { return _majorStages; }
        }

        protected TResult RunEngine()
        {
            SetCurrentStage(_initialStage);
            while (true)
            {
                var result = ProcessCurrentStage();
                if (result == null)
                    throw new InvalidOperationException("Stage " + CurrentStage + " returned no result.");
                if (result.IsFinished)
                {
                    LogService.InfoFormat("Workflow {0} finished in stage {1} with {2}", GetType().Name, CurrentStage, result.Value);
                    return (TResult)result.Value;
                }
                SetCurrentStage((TStage)result.Value);
            }
        }

        protected abstract ProcessResult ProcessCurrentStage();

        /// <summary>
        /// A major stage stands for itself; any other stage keeps the major stage shown so far.
        /// </summary>
        protected virtual TStage GetMajorStageForStage(TStage stage)
        {
            return _majorStages.Contains(stage) ? stage : _currentMajorStage;
        }

        /// <summary>
        /// Hands the action to the stage waiting in WaitForUserAction; dropped when none waits.
        /// </summary>
        protected void SetUserAction(TUserAction userAction)
        {
            if (!_isWaitingForUserAction)
            {
                LogService.DebugFormat("User action {0} in stage {1} dropped: nothing waits for it", userAction, CurrentStage);
                return;
            }
            _userAction = userAction;
            _hasUserAction = true;
            _context.Signal();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetCurrentStage(TStage stage)
        {
            LogService.DebugFormat("Workflow {0} enters stage {1}", GetType().Name, stage);
            _currentStage = stage;
            OnPropertyChanged(nameof(CurrentStage));
            var majorStage = GetMajorStageForStage(stage);
            if (!EqualityComparer<TStage>.Default.Equals(majorStage, _currentMajorStage))
            {
                _currentMajorStage = majorStage;
                OnPropertyChanged(nameof(CurrentMajorStage));
            }
        }

        #region IWorkflowStateMachineContext members

        public TUserAction WaitForUserAction()
        {
            _hasUserAction = false;
            _isWaitingForUserAction = true;
            try
            {
                _context.WaitUntil(() => _hasUserAction);
            }
            finally
            {
                _isWaitingForUserAction = false;
            }
            _hasUserAction = false;
            return _userAction;
        }

        public IEngineStageResult MoveToStage(TStage stage)
        {
            return ProcessResult.MoveTo(stage);
        }

        public IEngineStageResult FinishWorkflow(TResult result)
        {
            return ProcessResult.Finish(result);
        }

        public IEngineStageResult ThrowInvalidUserAction(TUserAction userAction)
        {
            throw new InvalidOperationException("User action " + userAction + " is not valid in stage " + CurrentStage + ".");
        }

        public IBackgroundTask PerformTaskInBackground(string taskName, Func<IBackgroundTaskUpdate, object> task, object taskData)
        {
            return _context.PerformTaskInBackground(taskName, task, taskData);
        }

        public void DispatchToGuiThread(Action action)
        {
            _context.DispatchToGuiThread(action);
        }

        #endregion
    }
}
