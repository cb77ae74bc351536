// Stand-in for the maker's shared Norlebex.General library: the logging service the components receive.
using System;
using Norlebex.General.Logging.LogWriters;

namespace Norlebex.General.Core.Logging
{
    public interface ILogService
    {
        LogSeverity Severity { get; }
        bool IsDebug { get; }
        bool IsInfo { get; }
        bool IsWarning { get; }
        bool IsError { get; }
        bool IsFatal { get; }
        ILogWriter LogWriter { get; }
        string Category { get; }

        void Debug(object message);
        void Info(object message);
        void Warn(object message);
        void Error(object message);
        void Fatal(object message);

        void Debug(object message, Exception exception);
        void Info(object message, Exception exception);
        void Warn(object message, Exception exception);
        void Error(object message, Exception exception);
        void Fatal(object message, Exception exception);

        void DebugFormat(string format, params object[] args);
        void InfoFormat(string format, params object[] args);
        void WarnFormat(string format, params object[] args);
        void ErrorFormat(string format, params object[] args);
        void FatalFormat(string format, params object[] args);
    }
}
