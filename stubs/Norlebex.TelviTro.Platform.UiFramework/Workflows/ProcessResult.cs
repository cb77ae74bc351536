// Stand-in for the maker's shared Norlebex.TelviTro.Platform.UiFramework library: a stage's outcome,
// either the stage to move to or the workflow's result.
namespace Norlebex.TelviTro.Platform.UiFramework.Workflows
{
    public sealed class ProcessResult : IEngineStageResult
    {
        private ProcessResult(bool isFinished, object value)
        {
            IsFinished = isFinished;
            Value = value;
        }

        internal bool IsFinished { get; }

        /// <summary>
        /// The next stage, or the result when finished.
        /// </summary>
        internal object Value { get; }

        internal static ProcessResult MoveTo(object stage) => new ProcessResult(false, stage);

        internal static ProcessResult Finish(object result) => new ProcessResult(true, result);

        public T Unwrap<T>()
        {
            return (T)(object)this;
        }
    }
}
