/*
 * A WPF user control that wraps an inner TextBox (PART_TextBox) and exposes its text together with
 * a "count/max" label. Text, MaxLength, Placeholder and the other settings are dependency
 * properties. The control also implements INotifyPropertyChanged so that bindings to the computed
 * CharacterCountText get refreshed. User typing reaches Text only through
 * PART_TextBox_TextChanged, and only while the inner box has focus, which the handlers wired in
 * the constructor track. Each change to Text or MaxLength then raises a CharacterCountText
 * notification.
 */
using Soap.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Soap.Labels.UI.CustomControls
{
    public partial class CharCountTextBox : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {

        public CharCountTextBox()
        {
            InitializeComponent();
            // These two handlers keep IsTextBoxFocused current. PART_TextBox_TextChanged copies
            // text only while the flag is true, so without them typed text would never reach Text.
            PART_TextBox.GotFocus += (s, e) => { IsTextBoxFocused = true; };
            PART_TextBox.LostFocus += (s, e) => { IsTextBoxFocused = false; };
        }
        #region New element for project templtae view compatible layout adjustment
        public bool HideTheCharCountText
        {
            get => (bool)GetValue(HideTheCharCountTextProperty);
            // Bindings, styles and XAML set the value through SetValue directly and skip this CLR
            // setter, so the PropertyChanged raised here only fires when code assigns the
            // property.
            set { if (HideTheCharCountText == value) return;
                SetValue(HideTheCharCountTextProperty, value);
                OnPropertyChanged(nameof(HideTheCharCountText));
            }
        }

        public static readonly DependencyProperty HideTheCharCountTextProperty = DependencyProperty.Register(nameof(HideTheCharCountText),typeof(bool),typeof(CharCountTextBox),new PropertyMetadata(false));


        // Dependency property for Focus state
        public bool IsTextBoxFocused
        {
            get => (bool)GetValue(IsTextBoxFocusedProperty);
            set { if (IsTextBoxFocused == value) return;
                SetValue(IsTextBoxFocusedProperty, value);
                OnPropertyChanged(nameof(IsTextBoxFocused));
            }
        }

        /// <summary>
        /// The changed callback raises the notification for changes made by SetValue or a binding.
        /// An assignment through the CLR setter raises it twice: once from the callback and once
        /// from the setter.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxFocusedProperty = DependencyProperty.Register(nameof(IsTextBoxFocused), typeof(bool), typeof(CharCountTextBox), new PropertyMetadata(false, OnIsTextBoxFocusedChanged));
        #endregion

        // Text Dependency Property
        public string Text
        {
            get => (string)GetValue(TextProperty);
            // The comparison is ordinal, so null and an empty string count as different values and
            // still go through SetValue.
            set { if (string.Equals(Text, value, StringComparison.Ordinal)) return;
                SetValue(TextProperty, value);
                OnPropertyChanged(nameof(CharacterCountText));
                OnPropertyChanged(nameof(Text));
            }
        }
        /// <summary>
        /// BindsTwoWayByDefault lets a bound view-model property receive user edits without the
        /// binding declaring Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(CharCountTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        // MaxLength Dependency Property
        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set { if (MaxLength == value) return;
                SetValue(MaxLengthProperty, value);
                OnPropertyChanged(nameof(CharacterCountText));
                OnPropertyChanged(nameof(MaxLength));
            }
        }
        /// <summary>
        /// The default limit is 30, so a control with no MaxLength set shows counts such as "0/30".
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(nameof(MaxLength), typeof(int), typeof(CharCountTextBox), new PropertyMetadata(30, OnMaxLengthChanged));

        // Placeholder Dependency Property
        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set { if (string.Equals(Placeholder, value, StringComparison.Ordinal)) return;
                SetValue(PlaceholderProperty, value);
                OnPropertyChanged(nameof(Placeholder));
            }
        }
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register(nameof(Placeholder), typeof(string), typeof(CharCountTextBox), new PropertyMetadata("Enter text"));

        // TextBoxStyle Dependency Property
        public Style TextBoxStyle
        {
            get => (Style)GetValue(TextBoxStyleProperty);
            set { if (Equals(TextBoxStyle, value)) return;
                SetValue(TextBoxStyleProperty, value);
                OnPropertyChanged(nameof(TextBoxStyle));
            }
        }
        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register(nameof(TextBoxStyle), typeof(Style), typeof(CharCountTextBox), new PropertyMetadata(null));

        // CharacterCountText property for binding
        public string CharacterCountText => $"{Text?.Length ?? 0}/{MaxLength}";


        // OnTextChanged event handler for Text Dependency Property
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CharCountTextBox control)
            {
                // CharacterCountText is recomputed on every read from the current Text and
                // MaxLength. For example, Text "Hello" with MaxLength 30 reads "5/30", and a null
                // Text reads "0/30".
                control.OnPropertyChanged(nameof(CharacterCountText));
            }
        }

        // OnMaxLengthChanged event handler for MaxLength Dependency Property
        private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CharCountTextBox control)
            {
                control.OnPropertyChanged(nameof(CharacterCountText));
            }
        }

        /// <summary>
        /// This callback only re-raises PropertyChanged, so INotifyPropertyChanged listeners also
        /// see focus changes made through SetValue or a binding.
        /// </summary>
        private static void OnIsTextBoxFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CharCountTextBox control)
            {
                control.OnPropertyChanged(nameof(control.IsTextBoxFocused));
            }
        }

        // PropertyChanged event to notify changes for character count calculation
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with a property name only; listeners must read the property again to get its
        /// value.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        // Explicit TextChanged event handler to sync textbox with Text dependency property
        private void PART_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            // Text changes in the inner box while it is unfocused are not copied into Text. Only
            // edits made while the user has focus flow back through the Text binding.
            if (textBox is null || IsTextBoxFocused == false) return;
            Text = textBox.Text;
        }
    }
}
