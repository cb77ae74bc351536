// Stand-in for the maker's shared Norlebex.General library: the writers log services write through.
using Norlebex.General.Core.Logging;

namespace Norlebex.General.Logging.LogWriters
{
    public interface ILogWriter
    {
        LogSeverity Severity { get; }

        void WriteLog(LogEventArgs e);
    }

    public interface INamedLogWriter : ILogWriter
    {
        string Category { get; }
    }
}
