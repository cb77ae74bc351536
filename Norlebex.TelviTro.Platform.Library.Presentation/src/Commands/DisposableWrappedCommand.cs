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
	public class DisposableWrappedCommand : ICommand, sgp.IRaiseCanExecuteChanged
	{
		private readonly ICommand _wrappedCommand;
		private readonly Func<IDisposable> _disposableCallback;

		/// <summary>
		/// Both arguments are required. The subscription to the wrapped command's CanExecuteChanged
		/// means the wrapped command keeps this wrapper referenced for as long as it lives.
		/// </summary>
		public DisposableWrappedCommand(ICommand wrappedCommand, Func<IDisposable> disposableCallback)
		{
			sgc.Guard.ArgumentNotNull(wrappedCommand, "wrappedCommand");
			sgc.Guard.ArgumentNotNull(disposableCallback, "disposableCallback");

			_wrappedCommand = wrappedCommand;
			_wrappedCommand.CanExecuteChanged += (d, e) => OnCanExecuteChanged();
			_disposableCallback = disposableCallback;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _wrappedCommand.CanExecute(parameter);
		}

		/// <summary>
		/// The callback runs first. Its result is disposed after the wrapped command returns, and
		/// also when it throws. A null result is skipped by the using statement.
		/// </summary>
		public void Execute(object parameter)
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
		/// Asks the wrapped command to raise its own event, which then reaches listeners here
		/// through the constructor's subscription. A wrapped command without
		/// IRaiseCanExecuteChanged ignores the request.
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
