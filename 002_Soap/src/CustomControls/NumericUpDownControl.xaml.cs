/*
 * A WPF user control that holds a number and steps it up or down by one from the Up and Down keys
 * or from its two buttons. Typed input is limited to digits, blanking the text resets the value to
 * null and the step counter to 0, and losing keyboard focus raises NumberValueChanged. Each step
 * goes through UpDownOperation, which reloads Counter from NumberValue when it holds an int or
 * long, changes it by one, and writes the result back unless UseIndependent is false and the
 * result falls outside MinimumValue to MaximumValue. Callers then read IsValidIncrement to decide
 * whether to mark the input event handled.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for NumericUpDownControl.xaml
    /// </summary>
    public partial class NumericUpDownControl : UserControl
    {
        public NumericUpDownControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Typed as object with an int default of 0, but UpDownOperation stores a long and
        /// TextBox_TextChanged stores null, so readers must accept int, long or null.
        /// </summary>
        public static readonly DependencyProperty NumberValueProperty = DependencyProperty.Register("NumberValue",
            typeof(object), typeof(NumericUpDownControl), new PropertyMetadata(0));
        /// <summary>
        /// The limits are checked only when UseIndependent is false; the defaults span the whole
        /// int range.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue",

            typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(int.MaxValue));



        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue",

            typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(int.MinValue));



        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush",

            typeof(Brush), typeof(NumericUpDownControl), new PropertyMetadata(null));
        
        public static readonly DependencyProperty UpDownVisibilityProperty = DependencyProperty.Register("UpDownVisibility",

            typeof(Visibility), typeof(NumericUpDownControl), new PropertyMetadata(Visibility.Collapsed));



        /// <summary>
        /// Defaults to true, so stepping ignores MinimumValue and MaximumValue until this is set to
        /// false.
        /// </summary>
        public static readonly DependencyProperty UseIndependentProperty = DependencyProperty.Register("UseIndependent",

            typeof(bool), typeof(NumericUpDownControl), new PropertyMetadata(true));



        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event.
        /// </summary>
        public static readonly RoutedEvent NumberValueChangedEvent = EventManager.RegisterRoutedEvent("NumberValueChanged",
            RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(NumericUpDownControl));
        public event RoutedEventHandler NumberValueChanged
        {
            add => AddHandler(NumberValueChangedEvent, value);
            remove => RemoveHandler(NumberValueChangedEvent, value);
        }

        /// <summary>
        /// Holds the last stepped value; when NumberValue is neither int nor long, for example null
        /// after the text is blanked, stepping continues from here, so Up after blanking gives 1.
        /// </summary>
        private long Counter
        {
            get;
            set;
        }

        /// <summary>
        /// Written by every UpDownOperation call and read by its caller right after.
        /// </summary>
        private bool IsValidIncrement
        {
            get;
            set;
        }

        public object NumberValue
        {
            get => GetValue(NumberValueProperty);
            set => SetValue(NumberValueProperty, value);

        }



        public int MaximumValue

        {
            get => (int)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);

        }

        public int MinimumValue
        {
            get => (int)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public Brush BackgroundBrush

        {
            get => (Brush)GetValue(BackgroundBrushProperty);
            set => SetValue(BackgroundBrushProperty, value);

        }

        public Visibility UpDownVisibility 
        {
            get => (Visibility)GetValue(UpDownVisibilityProperty); 
            set => SetValue(UpDownVisibilityProperty, value);
        }

        public bool UseIndependent

        {
            get => (bool)GetValue(UseIndependentProperty);
            set => SetValue(UseIndependentProperty, value);

        }



        private void RaiseNumberValueChangedEvent()
        {
            var newEventArgs = new RoutedEventArgs(NumberValueChangedEvent);
            RaiseEvent(newEventArgs);
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            // Any run of non-digit characters marks the input handled and drops it, so "7" passes
            // while "-" or "." is rejected, and negative values cannot be typed.
            var regex = new Regex("[^0-9]+");

            e.Handled = regex.IsMatch(e.Text);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var iText = sender as TextBox;
            // Only blank or whitespace text is acted on here; other text changes leave NumberValue
            // and Counter untouched in this handler.
            if (iText != null && string.IsNullOrWhiteSpace(iText.Text))
            {
                NumberValue = null;
                Counter = 0;
            }
        }

        /// <summary>
        /// Steps only for the Up and Down keys. When the result is outside the limits, the key
        /// is marked handled and does not reach the TextBox.
        /// </summary>
        private void ContentControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }
            UpDownOperation(e.Key);
            if (!IsValidIncrement)
            {
                e.Handled = true;
            }
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            UpDownOperation(Key.Up);
            if (!IsValidIncrement)
            {
                e.Handled = true;
            }
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            UpDownOperation(Key.Down);
            if (!IsValidIncrement)
            {
                e.Handled = true;
            }
        }

        private void UserControl_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Raised on every focus loss, whether or not the value changed.
            RaiseNumberValueChangedEvent();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var numTextBox = e.OriginalSource as TextBox;

            // Queued on the dispatcher so the selection happens after the focus change completes
            // and is not undone by the click that gave focus.
            numTextBox?.Dispatcher.BeginInvoke(new System.Action(() => numTextBox.SelectAll()));
        }

        private void UpDownOperation(Key key)
        {
            // Example with UseIndependent false and MaximumValue 5: NumberValue 5 loads Counter 5,
            // Up makes 6, the range check fails and NumberValue stays 5.
            if (NumberValue is long || NumberValue is int)
            {
                Counter = System.Convert.ToInt64(NumberValue);
            }

            if (key == Key.Up)
            {
                Counter++;
            }
            else if (key == Key.Down)
            {
                Counter--;
            }
            if (UseIndependent)
            {
                IsValidIncrement = true;
                NumberValue = Counter;
            }
            else if (Counter <= MaximumValue && Counter >= MinimumValue)
            {
                IsValidIncrement = true;
                NumberValue = Counter;
            }
            else
            {
                // Counter keeps the rejected value, but the next step reloads it from NumberValue
                // when that is an int or long.
                IsValidIncrement = false;
            }
        }
    }
}
