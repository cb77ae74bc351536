/*
 * Implements ILogService on top of a named log writer that the log facilities manager resolves
 * when Initialize is called. Every logging call goes through LogMessage, which drops messages
 * below the writer's severity and otherwise builds a LogEventArgs with the writer's category and
 * the local time. The severity properties read the writer on every access instead of caching a
 * value. Initialize must run exactly once and before any other member, since every other member
 * reads _logWriter.
 */
using System;
using Norlebex.General.Core;
using Norlebex.General.Core.Logging;
using Norlebex.General.IoC.NamedInitialization;
using Norlebex.General.Logging;
using Norlebex.General.Logging.Infrastructure;
using Norlebex.General.Logging.LogWriters;
using ILogService = Norlebex.General.Core.Logging.ILogService;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.Launcher.Logging
{
    // This class wraps an ILogService instance which is registered for explicit initialization
    public class NamedLogService : ILogService, INamedInitialization
    {
        private readonly ILogFacilitiesManager _logManager;
        /// <summary>
        /// Null until Initialize; every member except Initialize dereferences it.
        /// </summary>
        private INamedLogWriter _logWriter;
        /// <summary>
        /// Makes a second Initialize throw instead of replacing the writer.
        /// </summary>
        private bool _initialized;
        
        public NamedLogService(ILogFacilitiesManager logFacilitiesManager)
        {
            _logManager = logFacilitiesManager.ArgumentNotNull("logFacilitiesManager");
        }

        public void Initialize(string name)
        {
            if (_initialized)
                throw new InvalidOperationException("Service already initialized");
            // The name selects the writer, and with it the Category and Severity this service
            // reports.
            _logWriter = _logManager.ResolveNamedLogWriter(name);
            _initialized = true;
        }

        public LogSeverity Severity => _logWriter.Severity;

        /// <summary>
        /// Each Is property is derived from the writer's current Severity through the matching
        /// Includes extension.
        /// </summary>
        public bool IsDebug => _logWriter.Severity.IncludesDebug();

        public bool IsInfo => _logWriter.Severity.IncludesInfo();

        public bool IsWarning => _logWriter.Severity.IncludesWarning();

        public bool IsError => _logWriter.Severity.IncludesError();

        public bool IsFatal => _logWriter.Severity.IncludesFatal();

        public ILogWriter LogWriter => _logWriter;

        public string Category => _logWriter.Category;

        public void Debug(object message)
        {
            // ToString runs before the severity check, so a null message throws
            // NullReferenceException even when Debug is filtered out. The conversion also runs for
            // messages that are then dropped.
            LogMessage(LogSeverity.Debug, message.ToString());
        }

        public void Info(object message)
        {
            LogMessage(LogSeverity.Info, message.ToString());
        }

        public void Warn(object message)
        {
            LogMessage(LogSeverity.Warn, message.ToString());
        }

        public void Error(object message)
        {
            LogMessage(LogSeverity.Error, message.ToString());
        }

        public void Fatal(object message)
        {
            LogMessage(LogSeverity.Fatal, message.ToString());
        }

        public void Debug(object message, Exception exception)
        {
            // The exception overloads pass null format arguments, so the message text reaches the
            // writer as it is.
            LogMessage(LogSeverity.Debug, message.ToString(), null, exception);
        }

        public void Info(object message, Exception exception)
        {
            LogMessage(LogSeverity.Info, message.ToString(), null, exception);
        }

        public void Warn(object message, Exception exception)
        {
            LogMessage(LogSeverity.Warn, message.ToString(), null, exception);
        }

        public void Error(object message, Exception exception)
        {
            LogMessage(LogSeverity.Error, message.ToString(), null, exception);
        }

        public void Fatal(object message, Exception exception)
        {
            LogMessage(LogSeverity.Fatal, message.ToString(), null, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            // The format string and arguments are handed over separately and are not formatted in
            // this class; args may be empty.
            LogMessage(LogSeverity.Debug, format, args);
        }

        public void InfoFormat(string format, params object[] args)
        {
            LogMessage(LogSeverity.Info, format, args);
        }

        public void WarnFormat(string format, params object[] args)
        {
            LogMessage(LogSeverity.Warn, format, args);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            LogMessage(LogSeverity.Error, format, args);
        }

        public void FatalFormat(string format, params object[] args)
        {
            LogMessage(LogSeverity.Fatal, format, args);
        }

        private void LogMessage(LogSeverity severity, string message, object[] formatArgs = null, Exception exception = null)
        {
            // Filtering happens here, before any LogEventArgs is allocated. DateTime.Now stamps
            // local time at the moment of the call.
            if (_logWriter.Severity.IsIncluded(severity))
            {
                _logWriter.WriteLog(new LogEventArgs(Category, severity, message, formatArgs, exception, DateTime.Now));
            }
        }
    }
}
