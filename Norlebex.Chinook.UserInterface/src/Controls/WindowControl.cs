/*
 * Headered content control that carries window-style options (close button, title bar, resize
 * mode, footer, custom header and its alignment) as dependency properties for a template.
 * CustomHeader is also kept in the logical tree: its change callback removes the old value and
 * adds the new one as a logical child. The LogicalChildren override then yields the base children
 * followed by CustomHeader. Because of this, resource lookup and inherited properties reach a
 * header object that the template shows outside Content. Footer has no such handling.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Norlebex.Chinook.UserInterface.Controls
{
    public class WindowControl : HeaderedContentControl
    {
        public static readonly DependencyProperty HasCloseButtonProperty = DependencyProperty.Register("HasCloseButton", typeof(bool), typeof(WindowControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowTitleBarProperty = DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(WindowControl), new PropertyMetadata(true));

        /// <summary>
        /// This is the control's own property, unrelated to Window.ResizeMode, because the control
        /// is not a Window.
        /// </summary>
        public static readonly DependencyProperty ResizeModeProperty = DependencyProperty.Register("ResizeMode", typeof(ResizeMode), typeof(WindowControl), new PropertyMetadata(ResizeMode.CanResize));

        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer",
            typeof(object),
            typeof(WindowControl),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register("FooterTemplate",
            typeof(DataTemplate),
            typeof(WindowControl),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// This metadata constructor takes only the change callback, so the default value is null.
        /// </summary>
        public static readonly DependencyProperty CustomHeaderProperty = DependencyProperty.Register("CustomHeader",
            typeof(object),
            typeof(WindowControl),
            new FrameworkPropertyMetadata(OnContentPropertyChanged));

        /// <summary>
        /// Right unless a style or caller sets it.
        /// </summary>
        public static readonly DependencyProperty CustomHeaderHorizontalAlignmentProperty = DependencyProperty.Register("CustomHeaderHorizontalAlignment",
            typeof(HorizontalAlignment),
            typeof(WindowControl),
            new PropertyMetadata(HorizontalAlignment.Right));

        public bool HasCloseButton
        {
            get { return (bool)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }

        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        public ResizeMode ResizeMode
        {
            get { return (ResizeMode)GetValue(ResizeModeProperty); }
            set { SetValue(ResizeModeProperty, value); }
        }

        public object Footer
        {
            get
            {
                return GetValue(FooterProperty);
            }
            set
            {
                SetValue(FooterProperty, value);
            }
        }

        public DataTemplate FooterTemplate
        {
            get
            {
                return (DataTemplate)GetValue(FooterTemplateProperty);
            }
            set
            {
                SetValue(FooterTemplateProperty, value);
            }
        }

        public object CustomHeader
        {
            get
            {
                return GetValue(CustomHeaderProperty);
            }
            set
            {
                SetValue(CustomHeaderProperty, value);
            }
        }

        public HorizontalAlignment CustomHeaderHorizontalAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(CustomHeaderHorizontalAlignmentProperty);
            }
            set
            {
                SetValue(CustomHeaderHorizontalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// Enumerated lazily: first every child the base reports, then CustomHeader if it is set.
        /// This must agree with what OnContentPropertyChanged added, or logical-tree walks would
        /// miss the header.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                IEnumerator baseEnumerator = GetLogicalChildren();
                if (baseEnumerator != null)
                {
                    while (baseEnumerator.MoveNext())
                    {
                        yield return baseEnumerator.Current;
                    }
                }

                if (CustomHeader != null)
                {
                    yield return CustomHeader;
                }
            }
        }

        /// <summary>
        /// Protected and static so it can serve as the change callback for other object-valued
        /// properties. A null old value skips removal and a null new value skips the add, so
        /// clearing the property only detaches the previous object.
        /// </summary>
        protected static void OnContentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as WindowControl;
            if (control != null)
            {
                if (e.OldValue != null)
                {
                    control.RemoveLogicalChild(e.OldValue);
                }
                if (e.NewValue != null)
                {
                    control.AddLogicalChild(e.NewValue);
                }
            }
        }

        /// <summary>
        /// Reading base members inside an iterator body gives unverifiable code in C#, so the base
        /// getter is read through this ordinary method.
        /// </summary>
        private IEnumerator GetLogicalChildren()
        {
            return base.LogicalChildren;
        }
    }
}
