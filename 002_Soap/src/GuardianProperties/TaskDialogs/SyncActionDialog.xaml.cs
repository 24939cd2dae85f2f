/*
 * A modal window that lets the user pick one sync action for an item, or none.
 * ShowSyncActionDialog first checks the item's flags and returns null without opening the window
 * when the checks rule it out. Otherwise the constructor works out the admin state, hides every
 * optional button, and shows only those that the flags allow. Each action button stores its
 * SyncAction in SyncActionResult and closes the window, and the caller reads that value once
 * ShowDialog returns.
 */
using Soap.License;
using Soap.Models.Enums;
using Soap.MVVM;
using Soap.Revit.Applications;
using MelreNix.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for SyncActionDialog.xaml.
    /// </summary>
    public partial class SyncActionDialog : Window
    {
        #region Constructor
        /// <summary>
        /// Stays null unless an action button is clicked, so Cancel or closing from the title bar
        /// returns the same null as a skipped dialog.
        /// </summary>
        public System.Nullable<SyncAction> SyncActionResult { get; set; }
        public bool IsAdminLoggedIn { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncActionDialog"/> class.
        /// </summary>
        /// <param name="isCounterpartNotNull">Determines if the counterpart exists.</param>
        /// <param name="isInSync">Determines if the counterpart is in sync.</param>
        /// <param name="hasCounterpartWithSameName">Has counterpart with same name.</param>
        /// <param name="isCounterpartWithSameNameIdentical">Is the counterpart with same name identical.</param>
        /// <param name="isBuiltInCategory">Determines if Category is built in.</param>
        /// <param name="propertyType">Property Type.</param>
        /// <param name="isSolidFillPattern">Determines if the property is a solid pattern or not.</param>
        /// <param name="parentWindow">Parent Window.</param>
        public SyncActionDialog(bool isCounterpartNotNull, bool isInSync, bool hasCounterpartWithSameName, bool isCounterpartWithSameNameIdentical, bool isBuiltInCategory, PropertyType? propertyType, bool isSolidFillPattern, Window parentWindow)
        {
            // Either admin flag is enough; if LicenseInfo is null, both comparisons with true are
            // false and the user counts as non-admin.
            this.IsAdminLoggedIn = SoapApplication.LicenseInfo?.IsAdminLogged == true || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true;
            this.InitializeComponent();

            // With no parent window given, Revit is used as the parent so the dialog still has an
            // owner.
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }

            this.Loaded += this.SyncActionDialog_Loaded;
            this.Closing += this.SyncActionDialog_Closing;

            // All four optional buttons start collapsed, so a button shows only when one of the
            // branches below turns it on.
            this.KeepSyncButton.Visibility = Visibility.Collapsed;
            this.MakeSameButton.Visibility = Visibility.Collapsed;
            this.FixSyncRelationshipButton.Visibility = Visibility.Collapsed;
            this.RemoveSyncRelationshipButton.Visibility = Visibility.Collapsed;

            // Example: an admin, a category that is not built in, no solid fill pattern and a null
            // propertyType gives Visible, because null is not equal to SharedParameter.
            if (!isBuiltInCategory && !isSolidFillPattern && this.IsAdminLoggedIn == true && propertyType != MelreNix.Model.PropertyType.SharedParameter)
            {
                this.SyncToDiffrentPropertyButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.SyncToDiffrentPropertyButton.Visibility = Visibility.Collapsed;
            }

            //if it counterpart is not empty
            if (isCounterpartNotNull)
            {
                // Removing a relationship is offered under the same admin and type rules as
                // syncing to a different property.
                if (!isBuiltInCategory && !isSolidFillPattern && this.IsAdminLoggedIn == true && propertyType != PropertyType.SharedParameter)
                {
                    this.RemoveSyncRelationshipButton.Visibility = Visibility.Visible;
                }

                // Fixing is offered only for an existing counterpart that is out of sync.
                if (!isInSync)
                {
                    this.FixSyncRelationshipButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // With no counterpart, buttons are offered only when an item of the same name
                // exists: Keep Sync needs an admin, and Make Same needs the two items to differ.
                if (hasCounterpartWithSameName)
                {
                    if (this.IsAdminLoggedIn)
                    {
                        this.KeepSyncButton.Visibility = Visibility.Visible;
                    }

                    if (!isCounterpartWithSameNameIdentical)
                    {
                        this.MakeSameButton.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the Closing event of the SyncActionDialog window.
        /// On close unregisters all external event handlers, and disposes this window.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event Arguments</param>
        private void SyncActionDialog_Closing(object sender, CancelEventArgs e)
        {
            // Both handlers are detached here, so the window holds no subscriptions to itself
            // after it closes.
            this.Closing -= this.SyncActionDialog_Closing;
            this.Loaded -= this.SyncActionDialog_Loaded;
        }

        /// <summary>
        /// Handles the Loaded event of the SyncActionDialog window.
        /// Performs initialization.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event arguments</param>
        private void SyncActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= this.SyncActionDialog_Loaded;
            (this as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion

        #region Methods
        public static System.Nullable<SyncAction> ShowSyncActionDialog(Window ownerWindow, bool isCounterpartSyncableItemNotNull, bool isInSync, bool hasCounterpartWithSameName, bool isCounterpartWithSameNameIdentical, bool isBuiltInCategory, PropertyType? propertyType, bool isSolidFillPattern)
        {
            bool isAdminLoggedIn = SoapApplication.LicenseInfo?.IsAdminLogged == true || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true;
            // Skips the dialog for an item already in sync when the sync-to-different and remove
            // options would be hidden anyway. GetValueOrDefault turns a null propertyType into the
            // enum's default value before the comparison.
            if ((isBuiltInCategory || isSolidFillPattern || isAdminLoggedIn == false || propertyType.GetValueOrDefault() == PropertyType.SharedParameter) && isInSync) return null;
            // A non-admin with an identical same-name item returns null without opening the
            // window.
            if (isAdminLoggedIn == false && hasCounterpartWithSameName && isCounterpartWithSameNameIdentical) return null;

            // The object initializer runs after the constructor, so this Owner assignment replaces
            // the one the constructor set.
            SyncActionDialog syncActionDialog = new SyncActionDialog(isCounterpartSyncableItemNotNull, isInSync, hasCounterpartWithSameName, isCounterpartWithSameNameIdentical, isBuiltInCategory, propertyType, isSolidFillPattern, ownerWindow) { Owner = ownerWindow };
            // ShowDialog blocks until the window closes, so SyncActionResult already holds the
            // choice when it is read on the next line.
            syncActionDialog.ShowDialog();
            return syncActionDialog.SyncActionResult;
        }
        #endregion

        #region Event Handler
        private void FixSyncRelationshipButton_Click(object sender, RoutedEventArgs e)
        {
            this.SyncActionResult = SyncAction.FixSync;
            this.Close();
        }

        private void SyncToDiffrentPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            this.SyncActionResult = SyncAction.SyncToDifferent;
            this.Close();
        }

        private void RemoveSyncRelationshipButton_Click(object sender, RoutedEventArgs e)
        {
            this.SyncActionResult = SyncAction.RemoveRelation;
            this.Close();
        }

        private void KeepSyncButton_Click(object sender, RoutedEventArgs e)
        {
            this.SyncActionResult = SyncAction.KeepSync;
            this.Close();
        }

        private void MakeSameButton_Click(object sender, RoutedEventArgs e)
        {
            this.SyncActionResult = SyncAction.MakeSame;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting a result, so the caller receives null.
            this.Close();
        }
        #endregion
    }
}
