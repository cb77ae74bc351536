using System.Windows;
using System.Windows.Controls;
using Norlebex.General.Presentation.Commands;

namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// IDialogWindowBase represents the Dialog window, but has no support for a MessageBox.
    /// </summary>
    public interface IDialogWindowBase : IWindow
    {
        #region Dialog Window Button Support

        /// <summary>
        /// If true, the dialog window will automatically Close, as soon as one of it's dialog buttons is clicked.
        /// </summary>
        bool CloseOnDialogButtonClick { get; set; }

        /// <summary>
        /// Specifies which Dialog Buttons should be shown.
        /// </summary>
        DialogWindowButtons DialogWindowButtons { get; set; }

        /// <summary>
        /// Gets or sets the button1 content. The button content will override the dialog buttons defined by the DialogWindowButtons property.
        /// </summary>
        object Button1Content { get; set; }

        /// <summary>
        /// Gets or sets the button2 content. The button content will override the dialog buttons defined by the DialogWindowButtons property.
        /// </summary>
        object Button2Content { get; set; }

        /// <summary>
        /// Gets or sets the button3 content. The button content will override the dialog buttons defined by the DialogWindowButtons property.
        /// </summary>
        object Button3Content { get; set; }

        /// <summary>
        /// Gets or sets the command to execute when button 1 is clicked.
        /// </summary>
        ICommand<object> Button1Command { get; set; }
        /// <summary>
        /// Gets or sets the command to execute when button 2 is clicked.
        /// </summary>
        ICommand<object> Button2Command { get; set; }
        /// <summary>
        /// Gets or sets the command to execute when button 3 is clicked.
        /// </summary>
        ICommand<object> Button3Command { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the dock position of Button 1.
        /// </summary>
        Dock Button1Dock { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the dock position of Button 2.
        /// </summary>
        Dock Button2Dock { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the dock position of Button 3.
        /// </summary>
        Dock Button3Dock { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the button 1 is enabled or not. The state overrides the attached property
        /// in the view.
        /// </summary>
        bool IsButton1Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the button 2 is enabled or not. The state overrides the attached property
        /// in the view.
        /// </summary>
        bool IsButton2Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the button 3 is enabled or not. The state overrides the attached property
        /// in the view.
        /// </summary>
        bool IsButton3Enabled { get; set; }

        /// <summary>
        /// Gets and sets the button1style. The button style will override the default button style defined in the
        /// style file for the respective dialog button..
        /// </summary>
        Style Button1Style { get; set; }

        /// <summary>
        /// Gets and sets the button2style. The button style will override the default button style defined in the
        /// style file for the respective dialog button..
        /// </summary>
        Style Button2Style { get; set; }

        /// <summary>
        /// Gets and sets the button3style. The button style will override the default button style defined in the
        /// style file for the respective dialog button..
        /// </summary>
        Style Button3Style { get; set; }

        /// <summary>
        /// Gets or sets the automation id of the first button.
        /// </summary>
        string Button1AutomationId { get; set; }

        /// <summary>
        /// Gets or sets the automation id of the second button. The property is not allowed to be null or empty.
        /// </summary>
        string Button2AutomationId { get; set; }

        /// <summary>
        /// Gets or sets the automation id of the third button. The property is not allowed to be null or empty.
        /// </summary>
        string Button3AutomationId { get; set; }

        /// <summary>
        /// Gets or sets the automation id.
        /// </summary>
        object AutomationId { get; set; }

        /// <summary>
        /// Shows the DialogWindow synchronously.
        /// </summary>
        /// <returns></returns>
        DialogWindowResult ShowDialog();

        /// <summary>
        /// Waits for button click synchronously. This method does not block the UI.
        /// </summary>
        /// <param name="dispatcherFrame">DispatcherFrame which is terminated, when a button is clicked.</param>
        /// <returns><see cref="DialogWindowResult"/> containing the result of the
        /// DialogWindow.</returns>
        DialogWindowResult WaitForButtonClick(System.Windows.Threading.DispatcherFrame dispatcherFrame);

        #endregion

        /// <summary>
        /// Displays a modal dialog window and sets the given window's Owner property to this window. Modal 
        /// windows cannot switch to another window in the same application. The user must hide or close the 
        /// modal window before continuing work in the owner window.
        /// </summary>
        /// <returns>IDisposable instance. Need to call dispose after the modal dialog is closed.</returns>
        System.IDisposable ShowModal();
    }
}
