using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface
{
    /// <summary>
    /// DialogWindowService which can be used to create instances of <see cref="IDialogWindow"/>
    /// and <see cref="IMessageBoxWindow"/>
    /// </summary>
	public interface IDialogWindowService
    {
        /// <summary>
        /// Creates an instance of <see cref="IDialogWindow"/>
        /// </summary>
        IDialogWindow CreateDialogWindow();

        /// <summary>
        /// Creates an instance of <see cref="IMessageBoxWindow"/>
        /// </summary>
        IMessageBoxWindow CreateMessageBoxWindow();
	}
}
