/*
 * Rejects typed text that would leave the box holding anything other than an optional leading
 * minus followed by numeric characters, by building the text the edit would produce and checking
 * it before the edit is applied.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls
{
    /// <summary>
    /// Textbox with restrictions to valid numbers, handles minus sign.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        /// <inheritdoc />
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Setting Handled keeps the input out of the text; e.g. typing "a" into "12" is
            // dropped, while "-" at the start gives "-12" and passes.
            if (!string.IsNullOrEmpty(e.Text) && !IsNumberAfterInsert(e.Text))
            {
                e.Handled = true;
                return;
            }

            base.OnPreviewTextInput(e);
        }

        private bool IsNumberAfterInsert(string newSymbol)
        {
            // Clamped so Remove and Insert stay within the text. A lone "-" strips to an empty
            // string, which All accepts, and a decimal point is rejected.
            int selectionStart = System.Math.Min(this.Text.Length, this.SelectionStart);
            int selectionlength = System.Math.Min(this.Text.Length, this.SelectionLength);

            return RemoveLeadingMinus(this.Text
                .Remove(selectionStart, selectionlength)
                .Insert(selectionStart, newSymbol))
                .All(char.IsNumber);
        }

        private static string RemoveLeadingMinus(string newString)
        {
            var validString = newString;

            if (newString.StartsWith("-"))
            {
                validString = newString.Substring(1);
            }

            return validString;
        }
    }
}
