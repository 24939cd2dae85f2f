/*
 * A TextBox for whole numbers: typed text that contains a non-digit is rejected before it is
 * inserted, Up and Down step the parsed value by one, and blank text becomes "0" on any key press.
 * After each key press it raises the bubbling CounterPreviewKeyDown routed event, so parent
 * elements can react to the change.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls
{
    public class EnhancedIntegerTextBox : TextBox
    {
        public static readonly RoutedEvent CounterPreviewKeyDownEvent = EventManager.RegisterRoutedEvent(nameof(CounterPreviewKeyDown), RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(EnhancedIntegerTextBox));

        public event RoutedEventHandler CounterPreviewKeyDown
        {
            add => AddHandler(CounterPreviewKeyDownEvent, value);

            remove => RemoveHandler(CounterPreviewKeyDownEvent, value);
        }

        private void RaiseCounterPreviewKeyDown()
        {
            var newEventArgs = new RoutedEventArgs(CounterPreviewKeyDownEvent);
            RaiseEvent(newEventArgs);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Holds only the value parsed on the latest key press; it is overwritten from Text every
        /// time, so it never drifts from what is shown.
        /// </summary>
        private int Counter { get; set; }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (!string.IsNullOrWhiteSpace(this.Text))
            {
                // Text may not hold a valid Int32 (too many digits, or pasted non-digit text); it
                // is then left as it is and not stepped.
                if (!int.TryParse(this.Text, out var parsed))
                {
                    RaiseCounterPreviewKeyDown();
                    return;
                }

                Counter = parsed;
                // Down from "0" gives "-1", so negative values can be reached even though a minus
                // sign can't be typed; in an unchecked context, Up at int.MaxValue wraps to
                // int.MinValue.
                if (e.Key == Key.Up)
                {
                    Counter++;
                }
                else if (e.Key == Key.Down)
                {
                    Counter--;
                }

                // Any other key also rewrites the text from the parsed value, so "007" becomes
                // "7".
                this.Text = Counter.ToString();
            }
            else
            {
                this.Text = "0";
                // Marking the key handled stops it from being typed, so the first key in an empty
                // box only writes "0".
                e.Handled = true;
            }

            RaiseCounterPreviewKeyDown();
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            // Matches any run of non-digits, so a single non-digit character in the input blocks
            // the whole input.
            var regEx = new Regex("[^0-9]+");
            e.Handled = regEx.IsMatch(e.Text);
        }
    }
}
