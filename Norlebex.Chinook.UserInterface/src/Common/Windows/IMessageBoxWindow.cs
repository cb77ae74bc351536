namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Specifies the Platform MessageBox Flags.
    /// </summary>
    /// <remarks>This interface inherits from IDialogWindow, so the MessageBox can be shown as an ordinary DialogWindow as well.</remarks>
    public interface IMessageBoxWindow : IDialogWindow
    {
        /// <summary>
        /// Gets or sets the message Box Styles.
        /// </summary>
        Norlebex.TelviTro.Platform.Library.Presentation.Controls.MessageBoxStyle MessageBoxStyle { get; set; }

        /// <summary>
        /// Gets or sets the Main Instruction.
        /// </summary>
        string MainInstruction { get; set; }
    }
}
