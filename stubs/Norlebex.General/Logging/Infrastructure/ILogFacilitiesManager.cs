// Stand-in for the maker's shared Norlebex.General library: the log manager's interfaces.
using Norlebex.General.Core.Logging;
using Norlebex.General.Logging.LogWriters;

namespace Norlebex.General.Logging.Infrastructure
{
    public interface ILogFacilitiesManager
    {
        /// <summary>
        /// A writer for one category; the category name passes through the category name adjuster.
        /// </summary>
        INamedLogWriter ResolveNamedLogWriter(string name);
    }

    public interface IGlobalLogConfiguration
    {
        /// <summary>
        /// The threshold every named writer applies.
        /// </summary>
        LogSeverity Severity { get; set; }
    }

    public interface ILogFolderProvider
    {
        string LogFolder { get; }
    }

    public interface ILogFacilitiesManagerConfiguration : IGlobalLogConfiguration
    {
        /// <summary>
        /// Adds a writer appending to the named file in the log folder.
        /// </summary>
        void AddLogFile(string fileName);
    }

    public interface ICategoryNameAdjuster
    {
        string AdjustCategoryName(string categoryName);
    }
}
