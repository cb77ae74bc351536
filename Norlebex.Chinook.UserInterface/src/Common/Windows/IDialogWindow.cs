namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Defines the interface of type, which represents a DialogWindow. This interface
    /// is used to generically provide the used custom project specific DialogWindow implementation types
    /// to the <see cref="IDialogWindowService"/>
    /// </summary>
    public interface IDialogWindow : IDialogWindowBase
    {
        /// <summary>
        /// Gets and sets the content of the Icon area of the MessageBox.
        /// </summary>
        object IconAreaContent { get; set; }

        /// <summary>
        /// Defines whether the title bar should be shown or not.
        /// </summary>
        bool ShowTitleBar { get; set; }

        /// <summary>
        /// Specifies the Layout and therefore the properties used to create the layout of the DialogWindow.
        /// </summary>
        DialogWindowStyle DialogWindowStyle { get; set; }
    }
}
