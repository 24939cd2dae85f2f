/*
 * Shows a modal, non-resizable continue-or-cancel prompt. GetUserChoice shows one instance and
 * returns true only after Continue sets DialogResult to true; Cancel, or closing the window any
 * other way, gives false.
 */
using System.Windows;
using System.Windows.Input;
using Soap.Windows;
using System.Windows.Controls;

namespace Soap.LoadIntersepter
{
    public partial class ScanTakingLongTimeTaskDialog : SoapWindow
    {
        public ScanTakingLongTimeTaskDialog(Window parentWindow = null)
            : base(noResize: true, parent: parentWindow, hideCloseButton: false)
        {
            InitializeComponent();
            this.Loaded += ScanTakingLongTimeTaskDialog_Loaded;
        }
        private void ScanTakingLongTimeTaskDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first, so focus is moved only on the first load.
            this.Loaded -= ScanTakingLongTimeTaskDialog_Loaded;
            // Puts keyboard focus on the first focusable element inside the window.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
        public static bool GetUserChoice()
        {
            ScanTakingLongTimeTaskDialog dialog = new ScanTakingLongTimeTaskDialog();
            // ShowDialog blocks until the window closes and returns a nullable bool, so comparing
            // with true turns a null result into false.
            return dialog.ShowDialog() == true;
        }
        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
