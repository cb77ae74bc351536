namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Specifies the dialog buttons used to present a DialogWindow
    /// </summary>
	public enum DialogWindowButtons
    {
        /// <summary>
        /// No dialog button
        /// </summary>
        None,

        /// <summary>
        /// Only Ok button.
        /// </summary>
        Ok,

        /// <summary>
        /// Ok and Cancel buttons
        /// </summary>
        OkCancel,

        /// <summary>
        /// Retry and Cancel buttons
        /// </summary>
        RetryCancel,

        /// <summary>
        /// Only Cancel button
        /// </summary>
        Cancel,

        /// <summary>
        /// Continue, Retry and Cancel buttons
        /// </summary>
        ContinueRetryCancel,

        /// <summary>
        /// Yes and No buttons
        /// </summary>
        YesNo,

        /// <summary>
        /// Yes, No and Cancel buttons
        /// </summary>
        YesNoCancel,

        /// <summary>
        /// Right and Left buttons
        /// </summary>
        RightLeft,

        /// <summary>
        /// Left, Right and Cancel buttons
        /// </summary>
        RightLeftCancel,

        /// <summary>
        /// Custom buttons - override the <see cref="IDialogWindowBase.Button1Content"/>, <see cref="IDialogWindowBase.Button2Content"/> and <see cref="IDialogWindowBase.Button3Content"/> to specify the desired buttons
        /// </summary>
        Custom,

        /// <summary>
        /// Other spellings of Ok and OkCancel
        /// </summary>
        OK = Ok,
        OKCancel = OkCancel,

        /// <summary>
        /// A single button that dismisses the window (the Cancel layout)
        /// </summary>
        Close = Cancel
    }
}
