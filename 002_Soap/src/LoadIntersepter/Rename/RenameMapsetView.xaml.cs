/*
 * Code-behind for a rename dialog that keeps the name text box ready for typing. When the box gets
 * a new data context it takes focus, and each time it gains focus its whole text is selected, so
 * typing replaces the old name. Closing detaches every handler the constructor attached, including
 * the Closing handler itself.
 */
using Soap.Windows;
using System.ComponentModel;
using System.Windows;

namespace Soap.LoadIntersepter.Rename
{
    /// <summary>
    /// Interaction logic for RenameMapsetView.xaml
    /// </summary>
    public partial class RenameMapsetView : SoapWindow
    {
        public RenameMapsetView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
            Closing += MapsetView_Closing;

            TxtNewName.DataContextChanged += TxtNewName_DataContextChanged;
            TxtNewName.GotFocus += TxtNewName_GotFocus;
            TxtNewName.GotKeyboardFocus += TxtNewName_GotKeyboardFocus;
        }

        /// <summary>
        /// Both focus handlers select all, so the text is selected whether logical focus or
        /// keyboard focus is the event that arrives.
        /// </summary>
        private void TxtNewName_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            TxtNewName.SelectAll();
        }

        private void TxtNewName_GotFocus(object sender, RoutedEventArgs e)
        {
            TxtNewName.SelectAll();
        }

        private void TxtNewName_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Calling Focus raises the focus events handled above, so binding the window leaves
            // the old name fully selected.
            TxtNewName.Focus();
        }

        private void MapsetView_Closing(object sender, CancelEventArgs e)
        {
            Closing -= MapsetView_Closing;

            TxtNewName.DataContextChanged -= TxtNewName_DataContextChanged;
            TxtNewName.GotFocus -= TxtNewName_GotFocus;
            TxtNewName.GotKeyboardFocus -= TxtNewName_GotKeyboardFocus;
        }
    }
}
