/*
 * Modal dialog that asks whether to upload and sync, upload only, or cancel, and hands the choice
 * back as a tuple. ShowUploadActionDialog creates it, blocks on ShowDialog, then reads
 * UploadActionResult, which each button sets before closing. The tuple's PropertyUnit is null in
 * every branch here; a null result means cancel or a window closed without a choice button.
 */
using Soap.Models.Enums;
using System;
using System.ComponentModel;
using System.Windows;
using Soap.MVVM;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for UploadActionDialog.xaml
    /// </summary>
    public partial class UploadActionDialog : Window
    {
        /// <summary>
        /// With no parent given, the dialog is attached to the Revit main window; otherwise the
        /// given window becomes its owner.
        /// </summary>
        public UploadActionDialog(Window parentWindow = null)
        {
            InitializeComponent();

            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }

            Loaded += UploadActionDialog_Loaded;
            Closing += UploadActionDialog_Closing;
        }

        /// <summary>
        /// Null until a choice button sets it, so closing the window any other way also returns
        /// null.
        /// </summary>
        public Tuple<PropertyUnit?, SyncAction> UploadActionResult { get; set; }

        public static Tuple<PropertyUnit?, SyncAction> ShowUploadActionDialog(Window ownerWindow)
        {
            UploadActionDialog dialog = new UploadActionDialog(ownerWindow)
            {
                Owner = ownerWindow
            };

            dialog.ShowDialog();

            return dialog.UploadActionResult;
        }

        private void UploadActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);

            // Unsubscribes after the first load so the setup runs once.
            Loaded -= UploadActionDialog_Loaded;
            // Moves keyboard focus to the first focusable element so the buttons can be used from
            // the keyboard at once.
            this.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }

        private void UploadActionDialog_Closing(object sender, CancelEventArgs e)
        {
            // Removing Loaded again is harmless, since it is usually already detached after the
            // first load.
            Closing -= UploadActionDialog_Closing;
            Loaded -= UploadActionDialog_Loaded;
        }

        private void UploadAndSyncButton_Click(object sender, RoutedEventArgs e)
        {
            // PropertyUnit is left null; only the SyncAction tells the two upload buttons apart.
            UploadActionResult = new Tuple<PropertyUnit?, SyncAction>(null, SyncAction.UploadAndSync);
            Close();
        }

        private void UploadOnlyButton_Click(object sender, RoutedEventArgs e)
        {
            UploadActionResult = new Tuple<PropertyUnit?, SyncAction>(null, SyncAction.UploadOnly);
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            UploadActionResult = null;
            Close();
        }
    }
}
