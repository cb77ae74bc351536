/*
 * ICommand that runs a parameterless action; an optional predicate decides whether the command may
 * run.
 */
using System;
using System.Windows.Input;

namespace Norlebex.TelviTro.Platform.Tasks.Device.Emulation.Calais
{
    public class Command : ICommand
    {
        private readonly Action _execute;
        private readonly Predicate<object> _canExecute;

        public Command(Action execute, Predicate<object> canExecute = null)
        {
            this._execute = execute;
            this._canExecute = canExecute;
        }

        /// <summary>
        /// With no predicate the answer is true.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke(parameter) ?? true;
        }

        /// <summary>
        /// The command parameter is ignored; only the stored action runs.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute();
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Listeners learn of a changed CanExecute result only when this is called.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
