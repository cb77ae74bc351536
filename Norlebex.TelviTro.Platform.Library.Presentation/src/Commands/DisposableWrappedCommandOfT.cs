using System;
using System.Windows.Input;
using sgp = Norlebex.General.Presentation.Commands;
using sgc = Norlebex.General.Core;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Commands
{
	/// <summary>
	/// <para>
	/// Wraps an exisitng <see cref="ICommand"/> and additionally disposes the specified <see cref="IDisposable"/>.
	/// </para>
	/// <para>
	/// The Disposable is disposed as soon as <see cref="ICommand"/> is executed. The Disposable is disposed before the wrapped <see cref="ICommand"/>.
	/// This is useful when changes should be reverted because the command will no be executed.
	/// One resons for that behavior is that without this wrapping command the actual command is used, that accesses the component again when executing,
	/// and this would result in an InvalidOperationException because the component is still in use by itself. 
	/// </para>
	/// </summary>
	public class DisposableWrappedCommand<T> : sgp.ICommand<T>, sgp.IRaiseCanExecuteChanged
	{
		private readonly sgp.ICommand<T> _wrappedCommand;
		private readonly Func<IDisposable> _disposableCallback;

		/// <summary>
		/// Both arguments are required. The subscription made here means the wrapped command keeps
		/// this wrapper referenced for as long as it lives.
		/// </summary>
		public DisposableWrappedCommand(sgp.ICommand<T> wrappedCommand, Func<IDisposable> disposableCallback)
		{
			sgc.Guard.ArgumentNotNull(wrappedCommand, "wrappedCommand");
			sgc.Guard.ArgumentNotNull(disposableCallback, "disposableCallback");

			_wrappedCommand = wrappedCommand;
			_wrappedCommand.CanExecuteChanged += (d,e) => OnCanExecuteChanged();
			_disposableCallback = disposableCallback;
		}

		/// <summary>
		/// The untyped and typed overloads both run the callback before the wrapped command, and
		/// dispose its result afterwards, even on an exception. A caller gets the same behaviour
		/// whichever overload it uses.
		/// </summary>
		public void Execute(object parameter)
		{
			using (_disposableCallback.Invoke())
			{
				_wrappedCommand.Execute(parameter);
			}
		}

		public bool CanExecute(object parameter)
		{
			return _wrappedCommand.CanExecute(parameter);
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// The typed and untyped checks go straight to the matching overload of the wrapped
		/// command, with no callback involved.
		/// </summary>
		public bool CanExecute(T parameter)
		{
			return _wrappedCommand.CanExecute(parameter);
		}

		public void Execute(T parameter)
		{
			using (_disposableCallback.Invoke())
			{
				_wrappedCommand.Execute(parameter);
			}
		}

		private void OnCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only a wrapped command implementing IRaiseCanExecuteChanged reacts. Its event then
		/// reaches listeners here through the constructor's subscription.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			var wrappedCommand = _wrappedCommand as sgp.IRaiseCanExecuteChanged;
			if (wrappedCommand != null)
			{
				wrappedCommand.RaiseCanExecuteChanged();
			}
		}
	}
}
