/*
 * Shows a message in a dialog owned by the passed window, or parented through
 * RevitParentWindow.SetRevitAsParent when no window is given. The text is kept in PopupMessage,
 * and the Loaded and Closing handlers wired in the constructor are removed again as the window
 * loads and closes.
 */
using Soap.MVVM;
using System.Windows;

namespace Soap.WorksetManager
{
    public partial class ProcessedElementMessageDialog
    {
        /// <summary>
        ///     Initializes the class.
        /// </summary>
        public ProcessedElementMessageDialog(Window parentWindow, string message)
        {
            InitializeComponent();

            // A null parent falls back to RevitParentWindow.SetRevitAsParent, so the dialog still
            // gets a parent without a WPF owner window.
            if (parentWindow is null)
                RevitParentWindow.SetRevitAsParent(this);
            else
                Owner = parentWindow;

            PopupMessage = message;

            Loaded += ProcessedElementMessageDialog_Loaded;
            Closing += ProcessedElementMessageDialog_Closing;
        }

        public string PopupMessage
        {
            get;
            set;
        }

        /// <summary>
        ///     When the window is loaded.
        /// </summary>
        private void ProcessedElementMessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);

            CancelButton.Focus();

            // Unsubscribing here makes the load-time setup run once, even if Loaded fires again.
            Loaded -= ProcessedElementMessageDialog_Loaded;
        }

        /// <summary>
        ///     When the window is closing.
        /// </summary>
        private void ProcessedElementMessageDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching both handlers on close stops either from running again for this instance.
            // Loaded is removed here as well in case the window closes before it ever loaded;
            // removing a handler that is not subscribed does nothing.
            Loaded -= ProcessedElementMessageDialog_Loaded;
            Closing -= ProcessedElementMessageDialog_Closing;
        }
    }
}
