/*
 * Code-behind for a window that edits project configurations, with all state held in the view
 * model reached through DataContext. The window widens itself for some Revit UI languages. When
 * the list selection changes to a different config, it asks the server for an updated copy. Any
 * change event from a child settings control marks the config as dirty. Three propagate events
 * share one helper. On OK, the view model confirms the changes, then saves them asynchronously,
 * and the window closes.
 */
using Autodesk.Revit.DB;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Extensions;
using Soap.CustomControls;
using Soap.Models;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProjectConfigs
{
    public partial class ProjectConfigView : SoapWindow
    {
        /// <summary>
        /// Returns null when DataContext is not a ProjectConfigViewModel, which is why the handlers
        /// below call it with null-conditionals.
        /// </summary>
        public ProjectConfigViewModel ViewModel => DataContext as ProjectConfigViewModel;
        public ProjectConfigView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            // Only German, Spanish and French set the width to 1070; every other language keeps
            // the width set in XAML.
            switch (Global.REVIT_LANGUAGE)
            {
                case Autodesk.Revit.ApplicationServices.LanguageType.German:
                case Autodesk.Revit.ApplicationServices.LanguageType.Spanish:
                case Autodesk.Revit.ApplicationServices.LanguageType.French:
                    this.Width = 1070; break;
            }
        }

        private async void prjSettingSetsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox listBox && listBox.SelectedItem != null)
            {
                // This ensures the clicked item is visible in the view
                listBox.ScrollIntoView(listBox.SelectedItem);
                var viewModel = this.DataContext as ProjectConfigViewModel;
                // Each key is the ProjectConfigGuid of the first added or removed item, and is
                // null when the list is empty. Cast throws if an item is not a ProjectConfig.
                var newSelectedItemKey       = (e?.AddedItems is not null ? e?.AddedItems.Cast<ProjectConfig>().FirstOrDefault()?.ProjectConfigGuid : null);
                var previousSelectedItemKey  = (e?.RemovedItems is not null ? e?.RemovedItems.Cast<ProjectConfig>().FirstOrDefault()?.ProjectConfigGuid : null);

                // The refresh runs only after settings and the window have both loaded, and only
                // when the guids differ. Reselecting the same config gives equal keys and skips
                // the server call.
                if (viewModel != null && viewModel.SelectedProjectConfig != null && viewModel.HasProjectSettingsLoaded && IsLoaded && (newSelectedItemKey != previousSelectedItemKey))
                {
                    // ConfigureAwait(false) would resume any later code off the UI thread; nothing
                    // follows the await here.
                    await viewModel.GetUpdatedProjectConfigFromServerIfAvailable().ConfigureAwait(false);
                }
            }
        }


        private void GuardianSyncSettingsControl_SyncSettingsChanged(object sender, EventArgs e)
        {
            ViewModel?.MarkSelectedProjectConfigAsDirty();
        }

        private void UserInteractionSettingsControl_UserInteractionSettingsChanged(object sender, UserInteractionSettingsChangedEventArgs e)
        {
            // Unlike the other change handlers, this one passes the changed config id and its
            // settings along with the dirty mark.
            ViewModel?.MarkSelectedProjectConfigAsDirty(e.ChangedProjectConfigId, e.UserInteractionSettings);
        }

        private void UserCommandsSettingControl_UserCommandInteractionSettingsChanged(object sender, EventArgs e)
        {
            ViewModel?.MarkSelectedProjectConfigAsDirty();
        }

        private void CommandOverridesControl_CommandOverrideChanged(object sender, EventArgs e)
        {
            ViewModel?.MarkSelectedProjectConfigAsDirty();
        }

        private void ProjectConfigTransactionControl_ProjectTransactionsChanged(object sender, EventArgs e)
        {
            ViewModel?.MarkSelectedProjectConfigAsDirty();
        }

        private void prjSettingSetsListBox_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectConfigView, BtnOk_Click, Enter", () => ot);

                if (DataContext is ProjectConfigViewModel viewModel)
                {
                    var userChoice = default(bool?);
                    // Only admins are asked; for other users userChoice stays null, so
                    // GetValueOrDefault passes false below.
                    if (viewModel.HasAdminPriviledges)
                    {
                        userChoice = viewModel.GetUserChoiceForChangingProjectToCurrentSelection();
                        // A null answer from an admin cancels OK and leaves the window open.
                        if (!(userChoice.HasValue)) return;
                    }

                    // A null result closes the window with DialogResult true but without saving;
                    // false keeps the window open; true goes on to save.
                    var done = viewModel.CheckForLatestCopyAndConfirmChanges(ot, userChoice.GetValueOrDefault());
                    if (done == null)
                    {
                        viewModel.DialogResult = true;
                        Close();
                        return;
                    }
                    if (!done.Value)
                    {
                        return;
                    }
                    viewModel.DialogResult = true;

                    viewModel.UpdateRegistrationRules();

                    // The save task is discarded rather than awaited, so the window may close
                    // while it still runs, and this try block does not catch its exceptions.
                    _ = viewModel.perform_ConfirmAllChangesAsync(ot.Forward(), userChoice.GetValueOrDefault()).ConfigureAwait(true);

                    Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the window stays open and the exit entry below is
                // still written.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"{ex.AllDetails()}", () => ot);
            }
            DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectConfigView, BtnOk_Click, Exit", () => ot);
        }

        private void UserInteractionSettingsControl_PropagateProjectConfigSettings(object sender, PropagateProjectConfigSettingsEventArgs args)
        {
            PropagateProjectConfigItems(args);
        }

        private void ConfigTransactionControl_PropagateProjectConfigTransactions(object sender, PropagateProjectConfigSettingsEventArgs args)
        {
            PropagateProjectConfigItems(args);
        }

        private void UserCommandSettingsControl_PropagateProjectConfigPostableCommandSettings(object sender, PropagateProjectConfigSettingsEventArgs args)
        {
            PropagateProjectConfigItems(args);
        }

        private void PropagateProjectConfigItems(PropagateProjectConfigSettingsEventArgs args)
        {
            // Each propagation starts a new tracker entry, whereas BtnOk forwards its own entry.
            var ot = OperationTracker.NewEntry();
            ViewModel?.PropagateProjectConfigSettings(args.ProjectConfigFrom, args.ProjectConfigsTo, args.PropagateSettingsOptions, ot);
        }
    }
}
