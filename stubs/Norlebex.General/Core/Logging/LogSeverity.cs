// Stand-in for the maker's shared Norlebex.General library: log severities, lowest first, and threshold checks.
namespace Norlebex.General.Core.Logging
{
    public enum LogSeverity
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public static class LogSeverityExtensions
    {
        /// <summary>
        /// True when a message of the given severity passes the threshold.
        /// </summary>
        public static bool IsIncluded(this LogSeverity threshold, LogSeverity severity)
        {
            return severity >= threshold;
        }

        public static bool IncludesDebug(this LogSeverity threshold) => threshold.IsIncluded(LogSeverity.Debug);

        public static bool IncludesInfo(this LogSeverity threshold) => threshold.IsIncluded(LogSeverity.Info);

        public static bool IncludesWarning(this LogSeverity threshold) => threshold.IsIncluded(LogSeverity.Warn);

        public static bool IncludesError(this LogSeverity threshold) => threshold.IsIncluded(LogSeverity.Error);

        public static bool IncludesFatal(this LogSeverity threshold) => threshold.IsIncluded(LogSeverity.Fatal);
    }
}
