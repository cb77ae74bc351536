using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Norlebex.TelviTro.Platform.UserInterface.Controls
{
    /// <summary>
    /// A radio button that has an <see cref="Enum"/> value.
    /// </summary>
    public class EnumRadioButton : RadioButton
    {
        /// <summary>The enum value that this radio button instance represents.</summary>
        public static readonly DependencyProperty EnumValueProperty =
            DependencyProperty.Register("EnumValue", typeof(Enum), typeof(EnumRadioButton),
                                        new PropertyMetadata(null));

        /// <summary>
        /// The current selected value. This is the value that should be bound by the view model.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(EnumRadioButton),
                                        new PropertyMetadata(null, OnSelectedValueChanged));

        public EnumRadioButton()
        {
            // IsChecked belongs to ToggleButton, so the change handler is attached through the
            // Checked event rather than through this class's property metadata.
            Checked += OnIsCheckedChanged;
        }

        /// <summary>The enum value that this radio button instance represents.</summary>
        public Enum EnumValue
        {
            get { return (Enum)GetValue(EnumValueProperty); }
            set { SetValue(EnumValueProperty, value); }
        }

        /// <summary>
        /// The current selected value. This is the value that should be bound by the view model.
        /// </summary>
        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        private static void OnSelectedValueChanged(DependencyObject d,
                                                   DependencyPropertyChangedEventArgs e)
        {
            ((EnumRadioButton)d).SelectedValueChanged();
        }

        /// <summary>
        /// Updates the <see cref="ToggleButton.IsChecked"/> property of this radio button to
        /// represent the current selected value.
        /// </summary>
        private void SelectedValueChanged()
        {
            // A null SelectedValue or one of another type unchecks the button. Equals on a boxed
            // enum also compares the type, so an int holding the same number does not match.
            IsChecked = (SelectedValue != null) && SelectedValue.Equals(EnumValue);
        }

        /// <summary>
        /// Set the <see cref="SelectedValue"/> to the <see cref="EnumValue"/> if this radio button
        /// is selected.
        /// </summary>
        private void OnIsCheckedChanged(object sender, EventArgs e)
        {
            // Only checking writes SelectedValue; unchecking leaves the write to the sibling that
            // becomes checked. The write re-enters SelectedValueChanged, which sets IsChecked to
            // true again without a further change.
            if (IsChecked.HasValue && IsChecked.Value)
                SelectedValue = EnumValue;
        }
    }
}
