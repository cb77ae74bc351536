// Stand-in for the maker's shared Norlebex.General.Presentation library: IHwndSource over the WPF HwndSource.
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Norlebex.General.Presentation.Interop
{
    public class HwndSource : IHwndSource
    {
        private readonly System.Windows.Interop.HwndSource _source;

        private HwndSource(System.Windows.Interop.HwndSource source)
        {
            _source = source;
        }

        /// <summary>
        /// The window must have its handle (SourceInitialized or later); before that null is returned.
        /// </summary>
        public static IHwndSource From(Window window)
        {
            var source = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(window);
            return source == null ? null : new HwndSource(source);
        }

        public IntPtr Handle
        {
            get { return _source.Handle; }
        }

        public Visual RootVisual
        {
            get { return _source.RootVisual; }
        }

        public void AddHook(HwndSourceHook hook)
        {
            _source.AddHook(hook);
        }

        public void RemoveHook(HwndSourceHook hook)
        {
            _source.RemoveHook(hook);
        }
    }
}
