// Stand-in for the maker's shared Norlebex.General library: typed commands.
using System.Windows.Input;

namespace Norlebex.General.Presentation.Commands
{
    public interface ICommand<in T> : ICommand
    {
        bool CanExecute(T parameter);

        void Execute(T parameter);
    }

    public interface IRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }
}
