/*
 * Maps one inherited animation level onto two read-only inherited flags that other code reads to
 * decide whether to animate. Setting AnimationsLevel on an element runs OnAnimationsLevelChanged,
 * which writes OptionalAnimationsEnabled and RequiredAnimationsEnabled on that same element. All
 * three properties are registered with Inherits, so a value set on a container flows to
 * descendants that do not set their own. The flags' setters are private, so outside code can only
 * read them and change them through the level.
 */
using System;
using System.Windows;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Helper
{
    public static class AnimationsHelper
    {
        public enum AnimationLevel
        {
            Maximum,
            Minimum,
            Off
        }

        /// <summary>
        /// Defaults to Maximum, which matches the true defaults of both flags, so an element whose
        /// level is never set reports every kind of animation enabled.
        /// </summary>
        public static readonly DependencyProperty AnimationsLevelProperty =
            DependencyProperty.RegisterAttached("AnimationsLevel", typeof(AnimationLevel), typeof(AnimationsHelper), new FrameworkPropertyMetadata(AnimationLevel.Maximum, FrameworkPropertyMetadataOptions.Inherits, OnAnimationsLevelChanged));

        public static AnimationLevel GetAnimationsLevel(UIElement element)
        {
            return (AnimationLevel)element.GetValue(AnimationsLevelProperty);
        }

        public static void SetAnimationsLevel(UIElement element, AnimationLevel value)
        {
            element.SetValue(AnimationsLevelProperty, value);
        }

        /// <summary>
        /// Runs only when the effective level changes. For example, Minimum turns the optional flag
        /// off and keeps the required flag on. Any value outside the three members, such as an
        /// integer cast to the enum, throws.
        /// </summary>
        private static void OnAnimationsLevelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            switch ((AnimationLevel)e.NewValue)
            {
                case AnimationLevel.Maximum:
                    SetOptionalAnimationsEnabled(sender, true);
                    SetRequiredAnimationsEnabled(sender, true);
                    break;
                case AnimationLevel.Minimum:
                    SetOptionalAnimationsEnabled(sender, false);
                    SetRequiredAnimationsEnabled(sender, true);
                    break;
                case AnimationLevel.Off:
                    SetOptionalAnimationsEnabled(sender, false);
                    SetRequiredAnimationsEnabled(sender, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Registered read-only, so callers cannot set it directly; the key stays private and only
        /// the private setter below uses it.
        /// </summary>
        private static readonly DependencyPropertyKey OptionalAnimationsEnabledPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("OptionalAnimationsEnabled", typeof(bool), typeof(AnimationsHelper), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty OptionalAnimationsEnabledProperty = OptionalAnimationsEnabledPropertyKey.DependencyProperty;
        public static bool GetOptionalAnimationsEnabled(DependencyObject dp)
        {
            return (bool)dp.GetValue(OptionalAnimationsEnabledProperty);
        }

        private static void SetOptionalAnimationsEnabled(DependencyObject dp, bool value)
        {
            dp.SetValue(OptionalAnimationsEnabledPropertyKey, value);
        }

        /// <summary>
        /// Only the Off level sets this to false; Maximum and Minimum both keep it true.
        /// </summary>
        private static readonly DependencyPropertyKey RequiredAnimationsEnabledPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("RequiredAnimationsEnabled", typeof (bool), typeof (AnimationsHelper), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty RequiredAnimationsEnabledProperty = RequiredAnimationsEnabledPropertyKey.DependencyProperty;
        public static bool GetRequiredAnimationsEnabled(DependencyObject dp)
        {
            return (bool)dp.GetValue(RequiredAnimationsEnabledProperty);
        }

        private static void SetRequiredAnimationsEnabled(DependencyObject dp, bool value)
        {
            dp.SetValue(RequiredAnimationsEnabledPropertyKey, value);
        }
    }
}
