/*
 * Tracks a running fade storyboard on its element and undoes the temporary values the fade set
 * once the storyboard completes. Constructing a context stores it on the element through a private
 * attached property, which IsFadeAnimationRunning checks so that new effects are suppressed, and
 * subscribes to the storyboard's Completed event. On completion ClearValues removes the render
 * transform and the stored context. The fade-out variant first restores the element's Visibility
 * as it was captured at attach time.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    public abstract class FadeContext
    {
        protected FadeContext(FrameworkElement frameworkElement, Storyboard storyboard)
        {
            FrameworkElement = Guard.ArgumentNotNull(frameworkElement, "frameworkElement");
            _storyboard = Guard.ArgumentNotNull(storyboard, "storyboard");
            _storyboard.Completed += OnStoryboardCompleted;
            // Storing the new context replaces any context already held by the element.
            SetContext(frameworkElement, this);
        }

        internal static bool IsFadeAnimationRunning(FrameworkElement frameworkElement)
        {
            return (GetContext(frameworkElement) != null);
        }

        #region Methods

        protected FrameworkElement FrameworkElement { get; private set; }

        /// <summary>
        /// Overrides restore their own values first and then call the base, which clears Context
        /// last, so the element counts as animating until everything else is back.
        /// </summary>
        protected virtual void ClearValues()
        {
            FrameworkElement.ClearValue(UIElement.RenderTransformProperty);
            FrameworkElement.ClearValue(ContextProperty);
        }

        #endregion

        #region Context

        private static readonly DependencyProperty ContextProperty =
            DependencyProperty.RegisterAttached("Context", typeof(FadeContext), typeof(FadeContext), new FrameworkPropertyMetadata(null));

        protected static FadeContext GetContext(DependencyObject dp)
        {
            return (FadeContext)dp.GetValue(ContextProperty);
        }
        private static void SetContext(DependencyObject dp, FadeContext value)
        {
            dp.SetValue(ContextProperty, value);
        }

        #endregion

        #region Fields

        private readonly Storyboard _storyboard;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Unsubscribes after clearing, so the storyboard no longer keeps a reference to this
        /// context through the event.
        /// </summary>
        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            ClearValues();
           _storyboard.Completed -= OnStoryboardCompleted;
        }

        #endregion
    }
    internal sealed class FadeInContext : FadeContext
    {
        private FadeInContext(FrameworkElement frameworkElement, Storyboard storyboard)
            : base(frameworkElement, storyboard)
        {
        }
        internal static FadeInContext Attach(FrameworkElement frameworkElement, Storyboard storyboard)
        {
            return new FadeInContext(frameworkElement, storyboard);
        }
    }
    internal sealed class FadeOutContext : FadeContext
    {
        private readonly object _localValueVisibility;

        #region Factory

        private FadeOutContext(FrameworkElement frameworkElement, Storyboard storyboard)
            : base(frameworkElement, storyboard)
        {
            // Read here, before the caller forces Visibility to a local Visible; reading it later
            // would capture that Visible instead of the hidden value or binding.
            _localValueVisibility = frameworkElement.ReadLocalValue(UIElement.VisibilityProperty);
        }

        internal static FadeOutContext Attach(FrameworkElement frameworkElement, Storyboard storyboard)
        {
            return new FadeOutContext(frameworkElement, storyboard);
        }

        #endregion

        internal static bool IsFadeOutAnimationRunning(FrameworkElement frameworkElement)
        {
            return (GetContext(frameworkElement) is FadeOutContext);
        }

        #region Overrides

        /// <summary>
        /// Checks the captured value in order: a Binding or MultiBinding is reattached from its
        /// parent, a plain Visibility is written back, and anything else, including no local value,
        /// clears the property. For example, a bound Visibility whose source turned Collapsed is
        /// overwritten by the forced Visible during the fade, and rebinding here brings Collapsed
        /// back.
        /// </summary>
        protected override void ClearValues()
        {
            var bindingExpression = (_localValueVisibility as System.Windows.Data.BindingExpression);
            var multiBindingExpression = (_localValueVisibility as System.Windows.Data.MultiBindingExpression);
            var localValueVisibility = ((_localValueVisibility != DependencyProperty.UnsetValue) ? _localValueVisibility as Visibility? : null);

            if (bindingExpression != null)
            {
                FrameworkElement.SetBinding(UIElement.VisibilityProperty, bindingExpression.ParentBinding);
            }
            else if (multiBindingExpression != null)
            {
                FrameworkElement.SetBinding(UIElement.VisibilityProperty, multiBindingExpression.ParentMultiBinding);
            }
            else if (localValueVisibility != null)
            {
                FrameworkElement.Visibility = localValueVisibility.Value;
            }
            else
            {
                FrameworkElement.ClearValue(UIElement.VisibilityProperty);
            }

            // Context is cleared only after Visibility is restored, so a visibility notification
            // raised during the restore still finds a fade running and is ignored.
            base.ClearValues();
        }

        #endregion
    }
}
