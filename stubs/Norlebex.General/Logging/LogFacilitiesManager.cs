// Stand-in for the maker's shared Norlebex.General library: owns the log folder and the file writers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norlebex.General.Core.Logging;
using Norlebex.General.Logging.Infrastructure;
using Norlebex.General.Logging.LogWriters;

namespace Norlebex.General.Logging
{
    public class LogFacilitiesManager : IDisposable, ILogFacilitiesManager, IGlobalLogConfiguration, ILogFolderProvider, ILogFacilitiesManagerConfiguration
    {
        private readonly ICategoryNameAdjuster _categoryNameAdjuster;
        private readonly List<FileLogWriter> _fileWriters = new List<FileLogWriter>();

        public LogFacilitiesManager(string logDirectory, ICategoryNameAdjuster categoryNameAdjuster)
        {
            LogFolder = logDirectory ?? throw new ArgumentNullException(nameof(logDirectory));
            _categoryNameAdjuster = categoryNameAdjuster ?? throw new ArgumentNullException(nameof(categoryNameAdjuster));
            Severity = LogSeverity.Info;
        }

        public string LogFolder { get; }

        public LogSeverity Severity { get; set; }

        public void AddLogFile(string fileName)
        {
            Directory.CreateDirectory(LogFolder);
            lock (_fileWriters)
            {
                _fileWriters.Add(new FileLogWriter(Path.Combine(LogFolder, fileName), LogSeverity.Debug));
            }
        }

        public INamedLogWriter ResolveNamedLogWriter(string name)
        {
            return new NamedLogWriter(this, _categoryNameAdjuster.AdjustCategoryName(name));
        }

        public void Dispose()
        {
            lock (_fileWriters)
            {
                _fileWriters.ForEach(w => w.Dispose());
                _fileWriters.Clear();
            }
        }

        private void Write(LogEventArgs e)
        {
            FileLogWriter[] writers;
            lock (_fileWriters)
            {
                writers = _fileWriters.ToArray();
            }
            foreach (var writer in writers) writer.WriteLog(e);
        }

        /// <summary>
        /// Follows the manager's current threshold and writes to all its files.
        /// </summary>
        private sealed class NamedLogWriter : INamedLogWriter
        {
            private readonly LogFacilitiesManager _manager;

            public NamedLogWriter(LogFacilitiesManager manager, string category)
            {
                _manager = manager;
                Category = category;
            }

            public string Category { get; }

            public LogSeverity Severity => _manager.Severity;

            public void WriteLog(LogEventArgs e)
            {
                if (Severity.IsIncluded(e.Severity)) _manager.Write(e);
            }
        }
    }
}
