// Stand-in for the maker's shared Norlebex.General library: a writer appending entries to one file.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Norlebex.General.Core.Logging;

namespace Norlebex.General.Logging.LogWriters
{
    public sealed class FileLogWriter : ILogWriter, IDisposable
    {
        private readonly object _sync = new object();
        private StreamWriter _writer;

        public FileLogWriter(string path, LogSeverity severity)
        {
            Path = path;
            Severity = severity;
            var stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            _writer = new StreamWriter(stream, Encoding.UTF8) { AutoFlush = true };
        }

        public string Path { get; }

        public LogSeverity Severity { get; }

        public void WriteLog(LogEventArgs e)
        {
            if (!Severity.IsIncluded(e.Severity)) return;
            var line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1,-5} [{2}] {3}",
                e.TimeStamp, e.Severity, e.Category, e.FormattedMessage);
            if (e.Exception != null) line += Environment.NewLine + e.Exception;
            lock (_sync)
            {
                _writer?.WriteLine(line);
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }
}
