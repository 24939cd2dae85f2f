/*
 * Code-behind for the Revit project settings dialog. The constructor widens the window to 750 for
 * German, Spanish and French, and waits for the DataContext before building the config drop-down.
 * That drop-down gets one entry per cached project config, then a separator and a restore-defaults
 * entry that opens a modal dialog. Change events from the child settings controls mark the view
 * model dirty. All of them except the sync-settings handler also clear a pending Reconnect restore
 * result. OK sets the dialog result, asks the view model to verify its selection flag, then
 * closes.
 */
using Autodesk.Revit.ApplicationServices;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;

namespace Soap.CompanySettings
{
    /// <summary>
    ///     Represents the view that displays the company settings for the current project.
    /// </summary>
    public partial class ProjectSettingsView
    {
        #region Constructors

        /// <summary>
        ///     Initialize a new instance of the <see cref="ProjectSettingsView" />.
        /// </summary>
        /// <param name="parentWindow">The window that calls the current view.</param>
        public ProjectSettingsView(Window parentWindow = null) : base(parentWindow, false, true, true, false, false,
            false, false)
        {
            InitializeComponent();

            // Other Revit languages keep the width set in XAML.
            if (Global.REVIT_LANGUAGE == LanguageType.German
                || Global.REVIT_LANGUAGE == LanguageType.Spanish
                || Global.REVIT_LANGUAGE == LanguageType.French)
                Width = 750;
            // ViewModel reads DataContext and is null until it is assigned, so the menu is built
            // in this handler rather than here.
            DataContextChanged += ProjectSettingsView_DataContextChanged;
        }

        #endregion // Constructors

        #region Public properties

        /// <summary>
        ///     View model for the window
        /// </summary>
        public ProjectSettingsViewModel ViewModel => DataContext as ProjectSettingsViewModel;

        #endregion // Public properties

        #region Events Handlers

        /// <summary>
        ///     The event handler on the Click event for button btnOk.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before Close so that the caller of ShowDialog sees true.
            DialogResult = true;
            ViewModel.VerifyChangeToSelectionFlag();
            Close();
        }

        /// <summary>
        /// Fills the config drop-down: one entry per config, which the project then follows, and
        /// restore defaults.
        /// </summary>
        private void ProjectSettingsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This also runs when the DataContext is cleared or replaced by a non-matching object;
            // then nothing is built.
            if (ViewModel == null) return;
            // A null cache result becomes an empty list, leaving only the separator and restore
            // entry. With configs A and B the menu is A, B, separator, Restore, four items in all.
            // Each command captures its own config x.
            var menuItems = (SessionLightCache.Instance.GetAllProjectConfig() ?? new List<ProjectConfig>())
                .Select(x => new MenuItemMetaData { Caption = x.Name, Command = new ActionRelayCommand(() => ViewModel.CurrentProjectConfig = x) })
                .ToList();
            menuItems.Add(new MenuItemMetaData { IsSeparator = true });
            menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.ProjectSettingsView_RestoreDefaults, Command = new ActionRelayCommand(RestoreDefaults) });
            configOptionControl.MenuItemMetaDataList = menuItems;
        }

        /// <summary>
        /// Shows the restore dialog modally, owned by this view, then passes its result to the view
        /// model after the dialog closes.
        /// </summary>
        private void RestoreDefaults()
        {
            var restoreViewModel = new RestoreCompanyDefaultsActionDialogViewModel();
            var dialog = new RestoreCompanyDefaultsActionDialog(this) { DataContext = restoreViewModel };
            // The dialog's view model gets its window before ShowDialog, since ShowDialog blocks
            // until the dialog closes.
            restoreViewModel.AssociatedWindow = dialog;
            dialog.ShowDialog();
            ViewModel?.RestoreDefaults(restoreViewModel.RestoreActionResult);
        }

        #endregion // Events Handlers

        #region Private methods

        /// <summary>
        /// Unlike the other change handlers, this one only marks the settings dirty and leaves
        /// RestoreActionResult as it is.
        /// </summary>
        private void GuardianSyncSettingsControl_SyncSettingsChanged(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.MarkProjectSettingAsDirty();
            }
        }

        private void UserInteractionSettingsControl_UserInteractionSettingsChanged(object sender,
            UserInteractionSettingsChangedEventArgs e)
        {
            MarkCurrentProjectSettingAsDirty();
        }

        private void MarkCurrentProjectSettingAsDirty()
        {
            if (ViewModel != null)
            {
                ViewModel.MarkProjectSettingAsDirty();

                // A later edit drops a pending Reconnect choice; any other restore result stays.
                if (ViewModel.RestoreActionResult == RestoreCompanySettingsAction.Reconnect)
                {
                    ViewModel.RestoreActionResult = null;
                }
            }
        }

        private void UserCommandsSettingControl_UserCommandInteractionSettingsChanged(object sender, EventArgs e)
        {
            MarkCurrentProjectSettingAsDirty();
        }

        private void CommandOverridesControl_CommandOverrideChanged(object sender, EventArgs e)
        {
            MarkCurrentProjectSettingAsDirty();
        }

        private void ProjectConfigTransactionControl_ProjectTransactionsChanged(object sender, EventArgs e)
        {
            MarkCurrentProjectSettingAsDirty();
        }
        #endregion // Private methods
    }
}
