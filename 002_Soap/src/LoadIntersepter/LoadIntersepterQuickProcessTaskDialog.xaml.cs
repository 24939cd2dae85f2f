/*
 * Code-behind for a dialog window built on SoapWindow, with its view model read from DataContext.
 * The constructor loads the XAML, then hooks Loaded and Closing. The first Loaded moves keyboard
 * focus forward, and Closing detaches both handlers. The cancel button only closes the window and
 * sets no result of its own.
 */
using System.Windows;
using System.Windows.Input;
using Soap.Windows;

namespace Soap.LoadIntersepter
{
	/// <summary>
	/// Interaction logic for LoadIntersepterQuickProcessTaskDialog.xaml
	/// </summary>
	public partial class LoadIntersepterQuickProcessTaskDialog : SoapWindow
    {
        #region Constructors

        public LoadIntersepterQuickProcessTaskDialog(
            Window parentWindow = null)
            : base(
                  parentWindow,
                  false,
                  true,
                  false,
                  false,
                  true,
                  false,
                  false)
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, so the handler runs once the window is shown
            // and its XAML elements exist.
            Loaded += LoadIntersepterQuickProcessTaskDialog_Loaded;
            Closing += LoadIntersepterQuickProcessTaskDialog_Closing;
        }

        #endregion //Constructors

        #region Properties

        public LoadIntersepterQuickProcessTaskDialogViewModel ViewModel
        {
            // Yields null when DataContext is unset or holds some other type, so callers must
            // check before use.
            get { return DataContext as LoadIntersepterQuickProcessTaskDialogViewModel; }
        }

        #endregion //Properties

        #region Event Handlers

        private void LoadIntersepterQuickProcessTaskDialog_Closing(
            object sender,
            System.ComponentModel.CancelEventArgs e)
        {
            Closing -= LoadIntersepterQuickProcessTaskDialog_Closing;
            // Loaded is removed here too because the window may close before Loaded ever fired.
            Loaded -= LoadIntersepterQuickProcessTaskDialog_Loaded;
        }

        private void LoadIntersepterQuickProcessTaskDialog_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // The handler detaches itself, so focus is moved only on the first load.
            Loaded -= LoadIntersepterQuickProcessTaskDialog_Loaded;

            // Moves keyboard focus to the next focusable element inside the window, so keyboard
            // input works without a click first.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void BtnCancel_Click(
            object sender,
            RoutedEventArgs e)
        {
            Close();
        }

        #endregion //Event Handlers
    }
}
