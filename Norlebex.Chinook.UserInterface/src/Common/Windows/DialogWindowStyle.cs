namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Specifies the Layout and therefore the properties used to create the layout of the DialogWindow.
    /// </summary>
    public enum DialogWindowStyle
    {
        /// <summary>
        /// The Layout has four area's: Header, Content, Footer and IconArea. The four area's can be customized
        /// using the respective DataTemplates
        /// </summary>
        Default,

        /// <summary>
        /// The Layout has 5 area's: Content, Hour-glass, Numeric-Up-Down, Progress Bar and Image.
        /// </summary>
        ProgressIndicator,

        /// <summary>
        /// The Layout has four area's: ImageArea, Title , Content and ImageArea
        /// </summary>
        Wizard,

        /// <summary>
        /// In case a MessageBox should be shown, you need to set the style to MessageBox. This Layout has four area's
        /// Image, Title, MainInstruction and Content
        /// </summary>
        MessageBox,

        /// <summary>
        /// Internal Usage only.
        /// </summary>
        NonModal,

        /// <summary>
        /// Another name of the Default layout.
        /// </summary>
        Dialog = Default
    }
}
