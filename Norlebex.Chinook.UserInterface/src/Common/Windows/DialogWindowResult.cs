namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Specifies the result which will be returned, when the Dialog Window was closed
    /// using ShowModal().
    /// </summary>
	public enum DialogWindowResult
	{
        /// <summary>
        /// No Button.
        /// </summary>
		None,

        /// <summary>
        /// Ok button was pressed.
        /// </summary>
		Ok,

        /// <summary>
        /// Cancel button was pressed.
        /// </summary>
        Cancel,

        /// <summary>
        /// Yes button was pressed.
        /// </summary>
        Yes,

        /// <summary>
        /// No button was pressed.
        /// </summary>
        No,

        /// <summary>
        /// Retry button was pressed.
        /// </summary>
        Retry,

        /// <summary>
        /// Continue button was pressed.
        /// </summary>
        Continue,

        /// <summary>
        /// Left button was pressed.
        /// </summary>
        Left,

        /// <summary>
        /// Right button was pressed.
        /// </summary>
        Right,

        /// <summary>
        /// Button1 was pressed
        /// </summary>
        Button1,

        /// <summary>
        /// Button2 was pressed
        /// </summary>
        Button2,

        /// <summary>
        /// Button3 was pressed
        /// </summary>
        Button3
	}
}
