// Stand-in for the maker's shared Norlebex.General library: delegate commands.
using System;
using System.Windows.Input;

namespace Norlebex.General.Presentation.Commands
{
    public class Command<T> : ICommand<T>, IRaiseCanExecuteChanged
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public Command(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(Convert(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(Convert(parameter));
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private static T Convert(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }

    public class Command : Command<object>
    {
        public Command(Action<object> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }
    }
}
