using Soap.MVVM;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for DownloadActionDialog.xaml
    /// </summary>
    public partial class DownloadActionDialog : Window
    {
        #region Instance Creation
        /// <summary>
        /// Create an instance of <see cref="DownloadActionDialog"/>
        /// </summary>
        /// <param name="parentWindow">PArent window which owns this dialog</param>
        public DownloadActionDialog(Window parentWindow = null, bool showDownloadOnlyButton = true)
        {
            InitializeComponent();
            if (parentWindow == null)
                RevitParentWindow.SetRevitAsParent(this);
            else 
                Owner = parentWindow;

            Loaded += DownloadActionDialog_Loaded;
            Closing += DownloadActionDialog_Closing;
            ShowDownloadOnlyButton = showDownloadOnlyButton;
        }

        private void DownloadActionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both handlers are removed on close, so the dialog keeps no subscriptions to its own
            // events.
            Closing -= DownloadActionDialog_Closing;
            Loaded -= DownloadActionDialog_Loaded;
        }

        private void DownloadActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded has to be used here because the window handle needed to hide the buttons only
            // exists once the window is shown.
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            Loaded -= DownloadActionDialog_Loaded;
            // Moves focus to the first focusable control, so the dialog can be used from the
            // keyboard straight away.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show dialog with the provided parent window. 
        /// </summary>
        /// <param name="ownerWindow"> Parent window for provided dialog. </param>
        /// <param name="showDownloadOnlyButton">Control whether to show download only button or not. </param>
        /// <returns></returns>
        public static SyncAction? ShowDownloadActionDialog(Window ownerWindow, bool showDownloadOnlyButton = true)
        {
            var downloadActionDialog = new DownloadActionDialog(ownerWindow, showDownloadOnlyButton)
            {
                Owner = ownerWindow//it's required to set Owner just before ShowDialog for Autodesk to save the dialog
            };

            downloadActionDialog.ShowDialog();

            // Null means the user cancelled or closed the dialog without picking an action.
            return downloadActionDialog.SyncActionResult;
        }

        private void DownloadAndSyncButton_Click(object sender, RoutedEventArgs e)
        {
            SyncActionResult = SyncAction.DownloadAndSync;
            Close();
        }

        private void DownloadOnlyButton_Click(object sender, RoutedEventArgs e)
        {
            SyncActionResult = SyncAction.DownloadOnly;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting SyncActionResult, so the caller gets null.
            Close();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Result from this dialog. 
        /// Contains value of type <see cref="SyncAction"/> if the User selected atleast one among the valid actions; elso <see langword="null"/>.
        /// </summary>
        public SyncAction? SyncActionResult { get; set; }

        /// <summary>
        /// Whether to show Download Only Button or Not.
        /// </summary>
        public bool ShowDownloadOnlyButton { get; private set; }

        #endregion
    }
}
