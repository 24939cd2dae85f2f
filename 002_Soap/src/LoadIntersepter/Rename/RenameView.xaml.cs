/*
 * Code-behind for a rename dialog that keeps the new-name text box ready for typing. When the box
 * receives a data context it takes focus, and any focus selects all of its text. It exposes the
 * bound RenameViewModel. Closing removes each handler that was attached, including its own.
 */
using Soap.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.LoadIntersepter.Rename
{
    /// <summary>
    /// Interaction logic for RenameView.xaml
    /// </summary>
    public partial class RenameView : SoapWindow
    {
        public RenameView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
            Closing += RenameView_Closing;

            NewNameTextBox.DataContextChanged += NewNameTextBox_DataContextChanged;
            NewNameTextBox.GotFocus += NewNameTextBox_GotFocus;
            NewNameTextBox.GotKeyboardFocus += NewNameTextBox_GotKeyboardFocus;
        }

        /// <summary>
        /// Null when the DataContext is not a RenameViewModel, for example before the window is
        /// bound.
        /// </summary>
        public RenameViewModel ViewModel => DataContext as RenameViewModel;

        private void NewNameTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            NewNameTextBox.SelectAll();
        }

        private void NewNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            NewNameTextBox.SelectAll();
        }

        /// <summary>
        /// Focus here raises the focus events, which select the whole text.
        /// </summary>
        private void NewNameTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            NewNameTextBox.Focus();
        }

        private void RenameView_Closing(object sender, CancelEventArgs e)
        {
            // Removing the handlers on close means the window and text box stop sending events to
            // this instance after closing.
            Closing -= RenameView_Closing;

            NewNameTextBox.DataContextChanged -= NewNameTextBox_DataContextChanged;
            NewNameTextBox.GotFocus -= NewNameTextBox_GotFocus;
            NewNameTextBox.GotKeyboardFocus -= NewNameTextBox_GotKeyboardFocus;
        }
    }
}
