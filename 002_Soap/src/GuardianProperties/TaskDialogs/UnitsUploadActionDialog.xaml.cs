/*
 * A modal window that asks for a unit, chosen with three radio buttons, and an upload mode, chosen
 * with two buttons. Each upload button builds a tuple of the checked unit and its SyncAction,
 * stores it in UploadActionResult and closes the window. Cancel, or closing without a button,
 * leaves the result null. ShowUnitsUploadActionDialog returns that tuple once ShowDialog ends.
 */
using Soap.License;
using Soap.Models.Enums;
using Soap.MVVM;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for UnitsUploadActionDialog.xaml.
    /// </summary>
    public partial class UnitsUploadActionDialog : Window
    {
        #region Constructor
        /// <summary>
        /// Is null unless an upload button was clicked; when it is set, its unit part is never
        /// null, because getActiveFillPatternUnit always returns a value.
        /// </summary>
        public Tuple<PropertyUnit?, SyncAction> UploadActionResult { get; set; }
        /// <summary>
        /// Set from the constructor argument, which defaults to true, so the Upload Only option is
        /// requested unless the caller passes false.
        /// </summary>
        public bool ShowUploadOnlyButton { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsUploadActionDialog"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window.</param>
        /// <param name="showUploadOnlyButton">Determines if the upload only button is shown.</param>
        public UnitsUploadActionDialog(Window parentWindow = null, bool showUploadOnlyButton = true)
        {
            this.InitializeComponent();

            if (parentWindow == null)
            {
                // With no parent window given, Revit is used as the parent so the dialog still has
                // an owner.
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }

            this.Loaded += this.FillPatternUploadActionDialog_Loaded;
            this.Closing += this.FillPatternUploadActionDialog_Closing;
            this.ShowUploadOnlyButton = showUploadOnlyButton;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the Closing event of the UnitsUploadActionDialog window.
        /// On close, unregisters all external event handlers, and disposes this window.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event Arguments</param>
        private void FillPatternUploadActionDialog_Closing(object sender, CancelEventArgs e)
        {
            this.Closing -= this.FillPatternUploadActionDialog_Closing;
            this.Loaded -= this.FillPatternUploadActionDialog_Loaded;
        }

        /// <summary>
        /// Handles the Loaded event of the UnitsUploadActionDialog window.
        /// Performs initialization.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event arguments</param>
        private void FillPatternUploadActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= this.FillPatternUploadActionDialog_Loaded;
            (this as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion

        #region Methods
        public static Tuple<PropertyUnit?, SyncAction> ShowUnitsUploadActionDialog(Window ownerWindow, bool showUploadOnlyButton = true)
        {            
            // The initializer's Owner assignment runs after the constructor and replaces the owner
            // the constructor set.
            UnitsUploadActionDialog unitsUploadActionDialog = new UnitsUploadActionDialog(ownerWindow, showUploadOnlyButton) { Owner = ownerWindow };
            unitsUploadActionDialog.ShowDialog();
            return unitsUploadActionDialog.UploadActionResult;
        }
        #endregion

        #region Button Event Handlers
        private void UploadAndSyncButton_Click(object sender, RoutedEventArgs e)
        {
            // The unit is read from the radio buttons at the moment of the click, not when the
            // window loads.
            this.UploadActionResult = new Tuple<PropertyUnit?, SyncAction>(this.getActiveFillPatternUnit(), SyncAction.UploadAndSync);
            this.Close();
        }

        private void UploadOnlyButton_Click(object sender, RoutedEventArgs e)
        {
            this.UploadActionResult = new Tuple<PropertyUnit?, SyncAction>(this.getActiveFillPatternUnit(), SyncAction.UploadOnly);
            this.Close();
        }

        /// <summary>
        /// The checks run in the order Generic, Imperial, Metric, so the first checked button wins;
        /// if none is checked, Generic is returned.
        /// </summary>
        private PropertyUnit getActiveFillPatternUnit()
        {
            if (this.GenericRadionButton.IsChecked == true)
            {
                return PropertyUnit.Generic;
            }
            else if (this.ImperialRadionButton.IsChecked == true)
            {
                return PropertyUnit.Imperial;
            }
            else if (this.MetricRadionButton.IsChecked == true)
            {
                return PropertyUnit.Metric;
            }
            else
            {
                return PropertyUnit.Generic;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // An explicit null tells the caller that no upload was chosen.
            this.UploadActionResult = null;
            this.Close();
        }
        #endregion
    }
}
