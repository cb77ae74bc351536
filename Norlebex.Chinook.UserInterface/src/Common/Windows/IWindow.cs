using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    /// <summary>
    /// Interface for all Windows.
    /// </summary>
    public interface IWindow
    {
        /// <summary>
        /// Occurs before the window is closed.
        /// </summary>
        event CancelEventHandler Closing;

        /// <summary>
        /// Occurs when the window is about to close.
        /// </summary>
        event System.EventHandler Closed;

        /// <summary>
        /// Occurs when the window is loaded.
        /// </summary>
        event RoutedEventHandler Loaded;

        /// <summary>
        /// Occurs when the window is unloaded.
        /// </summary>
        event RoutedEventHandler Unloaded;

        /// <summary>
        /// Occurs when the window becomes activated.
        /// </summary>
        event System.EventHandler Activated;

        /// <summary>
        /// Gets or sets the content of a GDPW.  The GDPW is allowed a single item; any other
        /// values clear the window border.
        /// </summary>
        object Content { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a GDPW automatically sizes to the content's 
        /// size.  This property has no effect if the window is maximized.  Windows cannot 
        /// automatically size themselves to any arbitrary size.  Instead this property only 
        /// affects standard, dialog, and tool windows; full screen and none window styles 
        /// cannot automatically size themselves. Also, the WPF-Window have additional 
        /// options for this property, while the Platforms Windows will also support all of these.
        /// </summary>
        SizeToContent SizeToContent { get; set; }

        /// <summary>
        /// Displays a window (but without making it modal).
        /// </summary>
        void Show();

        /// <summary>
        /// Displays a window modally.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <returns>TResult</returns>
        TResult ShowDialog<TResult>();

        /// <summary>
        /// Gets all commands for that window.
        /// </summary>
        CommandBindingCollection CommandBindings { get; }

        /// <summary>
        /// Closes a GDPW non-modal window and clears the window content. This method has no
        /// effect if the window is already closing.
        /// </summary>
        void Close();

        /// <summary>
        /// Closes a Window by setting the Result to the given parameter
        /// </summary>
        /// <param name="result">The result value.</param>
        void Close(object result);

        /// <summary>
        /// Activates a GDPW and gives it input focus. There is no effect if the window is being 
        /// closed.
        /// </summary>
        /// <returns></returns>
        bool Activate();

        /// <summary>
        /// Gets or sets the return value of the Window.
        /// </summary>
        object Result { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the height of the window. Units are regular coordinates.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the width of a primary window. Units are regular coordinates.
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the minimum height of a primary window. Units are regular coordinates.
        /// </summary>
        double MinHeight { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the minimum width of a primary window. Units are regular coordinates.
        /// </summary>
        double MinWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum width of a window. Units are regular coordinates.
        /// </summary>
        double MaxWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the maximum height of window. Units are regular coordinates.
        /// </summary>
        double MaxHeight { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the position of the left edge of the window relative to the deskop.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets or Set a value indicating the position of the top of the window relative to the deskop.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets or sets a value that specifies how this window is initially positioned. Windows with absolute positions default to WindowStartupLocation.Manual.
        /// </summary>
        WindowStartupLocation WindowStartupLocation { get; set; }

        /// <summary>
        /// Gets or sets the window title. The title appears in the window's caption.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this window can be resized or if it is fixed size.
        /// </summary>
        ResizeMode ResizeMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this Window should show in task bar or not.
        /// </summary>
        bool ShowInTaskbar { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this window has a close button or not.
        /// This property is absent in the WPF window, but necessary in Platform windows.
        /// </summary>
        bool HasCloseButton { get; set; }

        /// <summary>
        /// Gets or sets custom header controls for a dialog window.
        /// </summary>
        object CustomHeaderContent { get; set; }
    }
}
