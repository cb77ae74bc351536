// Stand-in for the maker's shared Norlebex.General library: one log entry; the writer formats it.
using System;
using System.Globalization;
using Norlebex.General.Core.Logging;

namespace Norlebex.General.Logging
{
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(string category, LogSeverity severity, string message, object[] formatArgs, Exception exception, DateTime timeStamp)
        {
            Category = category;
            Severity = severity;
            Message = message;
            FormatArgs = formatArgs;
            Exception = exception;
            TimeStamp = timeStamp;
        }

        public string Category { get; }
        public LogSeverity Severity { get; }
        public string Message { get; }
        public object[] FormatArgs { get; }
        public Exception Exception { get; }
        public DateTime TimeStamp { get; }

        /// <summary>
        /// The message with its format arguments applied.
        /// </summary>
        public string FormattedMessage
        {
            get
            {
                if (FormatArgs == null || FormatArgs.Length == 0) return Message;
                try
                {
                    return string.Format(CultureInfo.InvariantCulture, Message, FormatArgs);
                }
                catch (FormatException)
                {
                    return Message + " [" + string.Join(", ", FormatArgs) + "]";
                }
            }
        }
    }
}
