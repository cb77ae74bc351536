using Norlebex.Chinook.UserInterface.Common.Windows;

namespace Norlebex.Chinook.UserInterface
{
    /// <summary>
    /// WindowFactory which is used in conjunction with the DialogWindowService to create instances of the
    /// custom project specific DialogWindow and MessageBoxWindow types.
    /// </summary>
    public interface IDialogWindowServiceWindowFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IDialogWindow"/> (custom project specific implementation)
        /// </summary>
        IDialogWindow CreateDialogWindow();

        /// <summary>
        /// Creates an instance of <see cref="IMessageBoxWindow"/> (custom project specific implementation)
        /// </summary>
        IMessageBoxWindow CreateMessageBoxWindow();
    }
}
