/*
 * Code-behind for a dialog that collects a custom crop aspect as a width and a height. Both text
 * boxes are filtered as the user types or pastes, so only input that parses as a number, or a lone
 * decimal separator, gets in. On OK each box is parsed, clamped to the allowed range, rounded and
 * written back, and its binding is then pushed to the source. The dialog result is true only when
 * both boxes pass.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Common.Crop.Views
{
    /// <summary>
    /// Interaction logic for CropCustomAspectView.xaml
    /// </summary>
    public partial class CropCustomAspectView
    {
        /// <summary>
        /// Lower and upper bounds that ValidateInput clamps each entry to.
        /// </summary>
        private const double _minInput = 0.001;
        private const double _maxInput = 99.999;

        public CropCustomAspectView()
        {
            InitializeComponent();
            // Focus is deferred to Loaded, when the text box exists in the live tree.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SelectTextInTextBox(tbWidth);
        }

        private void SelectTextInTextBox(TextBox textBox)
        {
            // Forces a layout pass before focusing, so Focus and SelectAll act on a laid-out box
            // and typing replaces the whole width value.
            textBox.UpdateLayout();
            textBox.Focus();
            textBox.SelectAll();
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            // Marking the event handled drops the typed chunk; only the new characters are
            // checked, not the resulting text.
            args.Handled = !IsTextNumeric(args.Text);
        }

        private static bool IsTextNumeric(string str)
        {
            double result;

            // Accepts the culture's separator on its own so a decimal can be started; otherwise
            // commas and periods are mapped to that separator before parsing.
            return str.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) ||
                   (Double.TryParse(str.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                                       .Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                                    out result));
        }

        private void TextBoxPreviewExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // Only paste is filtered; other commands pass through, and so does a paste with no
            // text on the clipboard.
            if (args.Command == ApplicationCommands.Paste)
            {
                if (Clipboard.ContainsText())
                {
                    args.Handled = !IsTextNumeric(Clipboard.GetText());
                }
            }
        }

        private void CancelOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkOnClick(object sender, RoutedEventArgs e)
        {
            // Short-circuits: if width fails, height is neither validated nor rewritten, and the
            // result is false.
            DialogResult = ValidateInput(tbWidth) && ValidateInput(tbHeight);
            Close();
        }

        private bool ValidateInput(TextBox textBox)
        {
            if (!IsTextNumeric(textBox.Text))
            {
                return false;
            }
            double result;
            if (!Double.TryParse(textBox.Text.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                                 .Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                                 out result))
            {
                return false;
            }
            // Clamps and rounds, e.g. 0 becomes 0.001, 123.4 becomes 99.999, 1.23456 becomes
            // 1.235; the text is written in invariant format, so it always uses a period.
            textBox.Text = result < _minInput
                               ? _minInput.ToString(CultureInfo.InvariantCulture)
                               : result > _maxInput
                                     ? _maxInput.ToString(CultureInfo.InvariantCulture)
                                     : Math.Round(result, 3).ToString(CultureInfo.InvariantCulture);
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (bindingExpression != null)
            {
                // Pushes the rewritten text to the bound source explicitly, so the clamped value
                // reaches it before the dialog closes.
                bindingExpression.UpdateSource();
            }

            return true;
        }
    }
}
