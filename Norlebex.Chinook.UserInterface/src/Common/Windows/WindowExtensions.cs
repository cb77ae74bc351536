/*
 * Extension methods that read and write a window's minimum width and height through
 * ScaleFactorHelper attached properties, not through the IWindow MinWidth and MinHeight members.
 * Attached properties need a UIElement, so for any other IWindow implementation the setters throw
 * InvalidOperationException and the getters return double.NaN.
 */
using System;
using System.Windows;
using Norlebex.TelviTro.Platform.Library.Presentation.Helper;
using Norlebex.General.Presentation.Win32;
using System.Windows.Interop;

namespace Norlebex.Chinook.UserInterface.Common.Windows
{
    public static class WindowExtensions
    {
        public static void SetMinWidth(this IWindow window, double minWidth)
        {
            UIElement element = window as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("The window has to allow the setting of attached properties (has to be derived from UIElement).");
            }
            // The value is stored by ScaleFactorHelper on the element, so reads must use
            // GetMinWidth from this class rather than IWindow.MinWidth.
            ScaleFactorHelper.SetMinWidth(element, minWidth);
        }

        public static double GetMinWidth(this IWindow window)
        {
            UIElement element = window as UIElement;
            if (element == null)
            {
                // A window that is not a UIElement reports NaN instead of throwing, unlike the
                // setter.
                return double.NaN;
            }
            return ScaleFactorHelper.GetMinWidth(element);
        }

        public static void SetMinHeight(this IWindow window, double minHeight)
        {
            UIElement element = window as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("The window has to allow the setting of attached properties (has to be derived from UIElement).");
            }
            ScaleFactorHelper.SetMinHeight(element, minHeight);
        }

        public static double GetMinHeight(this IWindow window)
        {
            UIElement element = window as UIElement;
            if (element == null)
            {
                return double.NaN;
            }
            return ScaleFactorHelper.GetMinHeight(element);
        }
    }
}
