// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: what a wizard view binds to on an engine.
using System.Collections.Generic;
using System.ComponentModel;

namespace Norlebex.Chinook.UiFramework.Workflows.Wizards
{
    public interface IEngineBasedWizard<TStage> : INotifyPropertyChanged
    {
        TStage CurrentStage { get; }

        TStage CurrentMajorStage { get; }

        /// <summary>
        /// The major stages, in order, shown as the wizard's steps.
        /// </summary>
        IEnumerable<TStage> Steps { get; }
    }
}
