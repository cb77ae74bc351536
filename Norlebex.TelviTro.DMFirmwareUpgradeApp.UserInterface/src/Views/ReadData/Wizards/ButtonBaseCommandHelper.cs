/*
 * Defines an attached CommandParameter property for buttons. Setting it copies the value onto the
 * button's own CommandParameter. If the button's command supports IRaiseCanExecuteChanged, it is
 * then asked to re-evaluate whether it can execute.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.TelviTro.DMFirmwareUpgradeApp.UserInterface.Views.ReadData.Wizards
{
	public static class ButtonBaseCommandHelper
	{
		public static readonly DependencyProperty CommandParameterProperty =
			DependencyProperty.RegisterAttached(
				"CommandParameter",
				typeof(object),
				typeof(ButtonBaseCommandHelper),
				new PropertyMetadata(null, OnPropertyChangedCallback));

		public static object GetCommandParameter(ButtonBase dependencyObject)
		{
			return (object)dependencyObject.GetValue(CommandParameterProperty);
		}

		public static void SetCommandParameter(ButtonBase dependencyObject, object commandParameter)
		{
			dependencyObject.SetValue(CommandParameterProperty, commandParameter);
		}

		/// <summary>
		/// Runs only when the attached value changes from its null default. The cast requires the
		/// target to be a ButtonBase. Commands without IRaiseCanExecuteChanged are left alone.
		/// </summary>
		private static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ButtonBase button = (ButtonBase)d;
			button.CommandParameter = GetCommandParameter(button);
			IRaiseCanExecuteChanged raiseCanExecuteChanged = button.Command as IRaiseCanExecuteChanged;
			if (raiseCanExecuteChanged != null)
			{
				raiseCanExecuteChanged.RaiseCanExecuteChanged();
			}
		}
	}
}
