/*
 * Templated control that shows one single-digit TextBox per InputLength inside the template's
 * PART_Container StackPanel and exposes their joined text as OTPValue. OTPValue binds two-way by
 * default, and each change raises the bubbling OTPValueChanged routed event. The boxes are built
 * only in OnApplyTemplate, so Clear and the key, text and paste handlers do nothing until a
 * template supplying the container has been applied. Typing a digit advances focus, Backspace
 * clears the current box or steps back, and a paste in any box is spread across all the boxes.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls
{
    public partial class OTPInput : Control
    {
        private const string PART_Container = "PART_Container";
        private StackPanel container = null!;

        public static readonly RoutedEvent OTPValueChangedEvent =
            EventManager.RegisterRoutedEvent("OTPValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(OTPInput));
        /// <summary>
        /// Sets the number of boxes, which defaults to 6; there is no change callback, so the value
        /// is read only when boxes are generated during template application.
        /// </summary>
        public static readonly DependencyProperty InputLengthProperty =
            DependencyProperty.Register("InputLength", typeof(int), typeof(OTPInput), new PropertyMetadata(6));
        public static readonly DependencyProperty OTPValueProperty =
            DependencyProperty.Register("OTPValue", typeof(string), typeof(OTPInput), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnOTPValueChanged));

        static OTPInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OTPInput), new FrameworkPropertyMetadata(typeof(OTPInput)));
        }

        public OTPInput()
        {
            // The control itself takes no keyboard focus, so focus and typing land in the
            // generated boxes.
            Focusable = false;
        }

        public event RoutedPropertyChangedEventHandler<string> OTPValueChanged
        {
            add { AddHandler(OTPValueChangedEvent, value); }
            remove { RemoveHandler(OTPValueChangedEvent, value); }
        }

        public int InputLength
        {
            get => (int)GetValue(InputLengthProperty);
            set => SetValue(InputLengthProperty, value);
        }

        public string OTPValue
        {
            get => (string)GetValue(OTPValueProperty);
            set => SetValue(OTPValueProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The cast yields null when the template has no StackPanel of that name; every method
            // that uses container checks for null first.
            container = GetTemplateChild(PART_Container) as StackPanel;
            GenerateOTPBoxes();
            // Command routing passes through this control on its way to the focused box, so a
            // paste in any box reaches OnPreviewExecuted first.
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewExecuted);
        }

        public void Clear()
        {
            if (container != null)
            {
                var textboxes = container.Children.OfType<TextBox>().ToArray();
                // Clearing a box raises TextChanged with empty text, which neither moves focus nor
                // rewrites OTPValue, so the value is reset explicitly below.
                foreach (var textBox in textboxes)
                {
                    textBox.Clear();
                }

                OTPValue = string.Empty;

                // Set Focus to the first textbox
                if (textboxes.Length > 0)
                {
                    Debug.WriteLine("OTPInput - Clear - Focus textbox[0]");
                    textboxes[0].Focus();
                }
            }
        }

        private static void OnOTPValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Turns each property change, whether from typing, Clear, paste or a binding, into an
            // OTPValueChanged event carrying the old and new strings.
            if (d is OTPInput otpInput && e.OldValue != e.NewValue)
            {
                var oldValue = e.OldValue as string;
                var newValue = e.NewValue as string;
                otpInput.RaiseEvent(new RoutedPropertyChangedEventArgs<string>(oldValue, newValue, OTPValueChangedEvent));
            }
        }

        private void GenerateOTPBoxes()
        {
            if (container != null)
            {
                // Removes earlier boxes so the container holds exactly InputLength of them.
                container.Children.Clear();

                var textboxes = new List<TextBox>();

                for (int i = 0; i < InputLength; i++)
                {
                    var textBox = new TextBox
                    {
                        FontSize = 14,
                        FontWeight = FontWeights.SemiBold,
                        Height = 35,
                        Margin = new Thickness(8, 0, 8, 0),
                        MaxLength = 1,
                        TextAlignment = TextAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Width = 35
                    };
                    textBox.PreviewTextInput += TextBox_PreviewTextInput;
                    textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                    textBox.TextChanged += TextBox_TextChanged;

                    textboxes.Add(textBox);
                    container.Children.Add(textBox);
                }
            }
        }

        /// <summary>
        /// MaxLength 1 caps each box at one character, and input that does not parse as an integer
        /// is rejected, so 7 gets through and a does not.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allow digits only
            e.Handled = !int.TryParse(e.Text, out _);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox currentTextBox && container != null)
            {
                var textboxes = container.Children.OfType<TextBox>().ToArray();
                var currentIndex = textboxes.ToList().IndexOf(currentTextBox);

                // Only Backspace is handled; other keys keep their default behaviour. With boxes 1
                // and 2 filled and an empty third box focused, Backspace moves to the second box
                // and clears it, leaving OTPValue as 1. On a filled box it just clears that box
                // and keeps focus. Handled stops the TextBox from applying its own Backspace.
                if (e.Key == Key.Back)
                {
                    // Backspace logic
                    if (!string.IsNullOrEmpty(currentTextBox.Text))
                    {
                        currentTextBox.Clear();
                        e.Handled = true;
                    }
                    else if (currentIndex > 0)
                    {
                        // Set focus to the previous textbox
                        Debug.WriteLine("OTPInput - PreviewKeyDown - Focus previous textbox");
                        textboxes[currentIndex - 1].Focus();
                        textboxes[currentIndex - 1].Clear();
                        e.Handled = true;
                    }

                    // Joining skips empty boxes, so boxes holding 1, nothing and 3 give 13, with
                    // no gap kept.
                    OTPValue = string.Join("", textboxes.Select(tb => tb.Text));
                }
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Acts only when a box now holds one character, meaning a digit was entered; a cleared
            // box leaves focus where it is. Focus advances except from the last box, so with six
            // boxes, typing into the sixth keeps focus there.
            if (sender is TextBox currentTextBox && currentTextBox.Text.Length == 1 && container != null)
            {
                var textboxes = container.Children.OfType<TextBox>().ToArray();
                var currentIndex = textboxes.ToList().IndexOf(currentTextBox);

                if (currentIndex < textboxes.Length - 1)
                {
                    // Set focus to the next textbox
                    Debug.WriteLine("OTPInput - TextChanged - Set focus next textbox");
                    textboxes[currentIndex + 1].Focus();
                }

                OTPValue = string.Join("", textboxes.Select(tb => tb.Text));
            }
        }

        /// <summary>
        /// Spreads the pasted digits over the boxes from the first; other characters are dropped.
        /// </summary>
        private void HandlePaste()
        {
            if (container == null || !Clipboard.ContainsText()) return;
            // Non-digits are dropped, so clipboard text 12-34 5 yields 1, 2, 3, 4, 5; with six
            // boxes the first five get one digit each and the sixth is emptied.
            var digits = Clipboard.GetText().Where(char.IsDigit).ToArray();
            var textboxes = container.Children.OfType<TextBox>().ToArray();
            for (int i = 0; i < textboxes.Length; i++)
            {
                // Each assignment raises TextChanged, which moves focus and rewrites OTPValue
                // along the way; the lines below set the final value and focus.
                textboxes[i].Text = i < digits.Length ? digits[i].ToString() : string.Empty;
            }
            OTPValue = string.Join("", textboxes.Select(tb => tb.Text));
            // Focuses the box holding the last pasted digit, index min(5, 6) - 1 = 4 in the
            // example; with no digits the index is -1, ElementAtOrDefault returns null and focus
            // stays where it was.
            textboxes.ElementAtOrDefault(Math.Min(digits.Length, textboxes.Length) - 1)?.Focus();
        }

        private void OnPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only Paste is intercepted; other commands such as Copy continue to the box.
            if (e.Command == ApplicationCommands.Paste)
            {
                HandlePaste();
                e.Handled = true; // Prevent the default paste behavior
            }
        }
    }
}
