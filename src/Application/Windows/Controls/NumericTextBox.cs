/*
 * Restricts a text box to a number. Typed input is filtered character by character, and each text
 * change removes a misplaced minus sign or a second decimal separator. Empty text becomes "0" when
 * focus is lost, and paste is blocked. The decimal separator is read from the current thread's
 * culture each time it is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace DYMO.Application.Windows.Controls
{
    public class NumericTextBox : TextBox
    {
        public static readonly DependencyProperty AllowNegativeNumbersProperty =
DependencyProperty.Register("AllowNegativeNumbers", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(true));

        public bool AllowNegativeNumbers {
            get { return (bool)GetValue(AllowNegativeNumbersProperty); }
            set { SetValue(AllowNegativeNumbersProperty, value); }
        }

        public static readonly DependencyProperty AllowDecimalsProperty =
DependencyProperty.Register("AllowDecimals", typeof(bool), typeof(NumericTextBox), new FrameworkPropertyMetadata(true));

        public bool AllowDecimals {
            get { return (bool)GetValue(AllowDecimalsProperty); }
            set { SetValue(AllowDecimalsProperty, value); }
        }

        public NumericTextBox() : base()
        {
            this.PreviewTextInput += NumericTextBox_PreviewTextInput;
            TextChanged += NumericTextBox_TextChanged;
            LostFocus += NumericTextBox_LostFocus;
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewExecuted);
        }

        /// <summary>
        /// Accepts input that is the decimal separator when decimals are allowed, "-" when
        /// negatives are allowed, or all digits. Anything else is marked handled and dropped.
        /// Position is not checked here; the TextChanged handler deals with it.
        /// </summary>
        private void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (AllowDecimals && e.Text == Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator) {
                e.Handled = false;
                return;
            }
            if (AllowNegativeNumbers && e.Text == "-") {
                e.Handled = false;
                return;
            }
            if (e.Text.All(char.IsDigit)) {
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }

        private void NumericTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text inside this handler raises TextChanged again, so each pass removes one
            // stray character until none is left. Example: "12-3" loses the minus at index 2 and
            // becomes "123", and the caret moves back one place.
            if (this.Text.Length > 1 && this.Text.IndexOf('-', 1) != -1) {
                int caret = this.CaretIndex;
                string newText = this.Text.Remove(this.Text.IndexOf('-', 1), 1);
                SetValue(TextProperty, newText);
                this.CaretIndex = caret - 1;
            }
            string sep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int count = (this.Text.Count(c => (c.ToString() == sep)));
            if (count > 1) {
                int caretIndex = this.CaretIndex;
                var sepIndex = this.Text.IndexOf(sep);
                // sepIndex += 1 starts the search just past the first separator, so the second one
                // is removed. Example with ".": "1.2.3" becomes "1.23". The count above matches
                // only single-character separators.
                string newText = this.Text.Remove(this.Text.IndexOf(sep, sepIndex += 1), sep.Length);
                SetValue(TextProperty, newText);
                this.CaretIndex = caretIndex - 1;
            }
        }

        private void NumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.Text)) {
                SetValue(TextProperty, "0");
            }
        }

        private void OnPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Paste is blocked as a command because pasted text does not go through the
            // PreviewTextInput filter.
            if (e.Command == ApplicationCommands.Paste)
                e.Handled = true;
        }
    }
}
