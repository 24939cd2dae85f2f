/*
 * Runs the ribbon pause/resume button. A click toggles the global pause flag, either pausing only
 * the features whose toggles are checked or restoring all of them. Non-admin users must first pass
 * a pause intervention, which is skipped in monitor mode and logged either way. Their pause also
 * starts a timer that asks after 105 minutes whether to add more time, and resumes on its own 15
 * minutes after a No. Project admins toggle directly, with no timer. State lives in
 * GuardianPausedFeatureFlags and in the last button passed to Execute. Timer callbacks go back to
 * the UI thread through a dispatcher before touching either.
 */
namespace Soap
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Windows;
    using MessageDialogs;
    using Models;
    using Soap.Mapping;
    using Revit.Applications;
    using Revit.Commands;
    using SessionCaching;
    using SyncTrafficManager.Managers;
    using Utils;
    using Soap.Extensions;

    /// <summary>
    ///     Handles the pause and resume command invoked from the Ribbon.
    /// </summary>
    public class MultiOptionRibbonMenuCommandHandler : ICommand
    {
        #region Fields


        /// <summary>
        /// Set on every Execute call and read later by OnPauseOrResumeClick, including from timer
        /// callbacks, so a delayed resume acts on the button from the most recent click.
        /// </summary>
        private RibbonChecklistButton multiOptionPullDownMenuButton;

        #endregion

        #region Public Events

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Properties


        /// <summary>
        /// Each holds the source for one pending delay, and each new timer stores a fresh source.
        /// ExecutePauseButtonCommand cancels both when a paused user resumes by hand.
        /// </summary>
        private CancellationTokenSource PausaeTimerCancellation { get; set; }
        private CancellationTokenSource ResumeTimerCancellation { get; set; }
        #endregion
        #region Public Methods and Operators

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Any exception in the click path is swallowed, and changes made before the failing
            // step stay in place.
            try
            {
                this.multiOptionPullDownMenuButton = parameter as RibbonChecklistButton;
                // Nothing happens when the parameter is not the checklist button or the licence is
                // not authorized.
                if (this.multiOptionPullDownMenuButton == null || !SoapApplication.LicenseInfo_IsAuthorized)
                {
                    return;
                }

                AdWindowsCommandParameterOptions commandParameter = ((RibbonCommandItem)this.multiOptionPullDownMenuButton).CommandParameter as AdWindowsCommandParameterOptions;
                if (commandParameter == null)
                {
                    return;
                }

                Document document = commandParameter.uIApplication.ActiveUIDocument_safe()?.Document;
                var documentCookieStr = MappingHelper.GetSoapDocumentCookie(document);
                // Project admins toggle straight away. Others go through ExecutePauseButtonCommand
                // and, once paused, get the two-hour timer.
                if ( RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(documentCookieStr))
                {
                    OnPauseOrResumeClick();
                }
                else
                {
                    if (ExecutePauseButtonCommand(document))
                    {
                        OnPauseOrResumeClick();
                        // Checked after the toggle, so the timer starts only if this click
                        // actually paused. It does not start when the click resumed or was
                        // reverted because no feature toggle was checked.
                        if (!GuardianPausedFeatureFlags.IsWholeGuadianActive)
                        {
                            DisplayAddMoreTimeMessageAfter(120, document);
                        }
                    }
                }
            }
            catch 
            {
            }

        }

        /// <summary>
        /// Waits delayMinutes minus 15, then asks on the UI thread; for example, 120 gives a
        /// 105-minute wait and 45 gives 30. ConfigureAwait(false) resumes off the UI thread, so the
        /// prompt goes through UIDispatcher. Cancelling the stored source ends the wait before the
        /// prompt appears.
        /// </summary>
        private async Task DisplayAddMoreTimeMessageAfter(int delayMinutes, Document document)
        {
            PausaeTimerCancellation = new CancellationTokenSource();
            await Task.Delay(TimeSpan.FromMinutes(delayMinutes - 15), PausaeTimerCancellation.Token).ConfigureAwait(false);
            Soap.Utils.UIUtils.UIDispatcher.Invoke(() => { OnPauseActions(document); });           
        }

        /// <summary>
        /// Does nothing if the user resumed in the meantime. Yes starts another 30-minute wait
        /// before the next prompt and logs the extension; No schedules an automatic resume in 15
        /// minutes.
        /// </summary>
        private void OnPauseActions(Document document)
        {

            if (!GuardianPausedFeatureFlags.IsWholeGuadianActive)
            {
                if (Soap.MessageDialogs.MessageDialog.ShowYesNoDialog(Soap.Properties.Resources.PauseSession_AddMoreTime))
                {
                    DisplayAddMoreTimeMessageAfter(45, document);
                    LogEventOnAddingMoreTime(document);
                }
                else
                {
                    ResumeAfter(15);
                }
            }
        }

        /// <summary>
        /// The flag is checked again after the wait, so if the user already resumed, the callback
        /// does not toggle back into a pause.
        /// </summary>
        private async Task ResumeAfter(int delayMinutes)
        {
            ResumeTimerCancellation = new CancellationTokenSource();
            await Task.Delay(TimeSpan.FromMinutes(delayMinutes), ResumeTimerCancellation.Token).ConfigureAwait(false);
            if (!GuardianPausedFeatureFlags.IsWholeGuadianActive)
                Soap.Utils.UIUtils.UIDispatcher.Invoke(() => { OnPauseOrResumeClick(); });

        }
        /// <summary>
        /// Logs the extension as a completed pause command with the effective mode type. Nothing is
        /// logged when no workspace info is loaded, and the e-mail flag defaults to false when any
        /// link in the settings chain is null.
        /// </summary>
        private void LogEventOnAddingMoreTime(Document document)
        {
            WorkspaceInfo currentWorkspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            if (currentWorkspaceInfo != null)
            {
                var commandSettings = PostableCommandSettings.CreatePauseGuardianProtection(document,
                                 currentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings);
                commandSettings.CommandInterventionMessage = "Pausing the Guardian:";
                var sendEmail = currentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.PauseGuardianProtectionSetting?.SendEmail ?? false;
                string documentCookie = MappingHelper.GetSoapDocumentCookie(document);
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, 
                                                                        commandSettings.GetEffectiveModeType(documentCookie).ToString(), 
                                                                        sendEmail, 
                                                                        string.Empty, 
                                                                        string.Empty,
                                                                        string.Empty);
 
                CommandMonitor.Instance.HandleCommandCompleted();
                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
            }
        }


        #endregion

    

        #region Methods



        /// <summary>
        /// Returns whether the click may toggle. When already paused, it cancels both timers and
        /// allows the resume without a dialog; when active, it defers to the pause intervention.
        /// </summary>
        public bool ExecutePauseButtonCommand(Document document)
        {
            if (!GuardianPausedFeatureFlags.IsWholeGuadianActive)
            {
                ResumeTimerCancellation?.Cancel();
                PausaeTimerCancellation?.Cancel();

                return true;
            }
            else
            {
                return Perform_PauseGuardianProtection(document);
            }
        }

        /// <summary>
        /// Builds pause-command settings from the workspace's interaction settings and picks a path
        /// by intervention mode. In monitor mode it records the event and allows the pause without
        /// a dialog. Otherwise the dialog decides: OK logs a completed command, while cancel logs a
        /// cancelled one and blocks the pause.
        /// </summary>
        private bool Perform_PauseGuardianProtection(Document document)
        {
            WorkspaceInfo currentWorkspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var commandSettings = PostableCommandSettings.CreatePauseGuardianProtection(document,
                                                                                                 currentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings);
            commandSettings.CommandInterventionMessage = "Pausing the Guardian:";
            InterventionModeType? modeType =
                            GuardianCommandIntervention.GetInterventionMode(commandSettings.ModeType);

            if (modeType == InterventionModeType.Monitor)
            {
                var sendEmail = currentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.PauseGuardianProtectionSetting?.SendEmail ?? false;
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, Properties.Resources.DialogValue_ActivityInterventionMode_Monitor, 
                                                                        sendEmail, 
                                                                        string.Empty, 
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        null,
                                                                        modeType,
                                                                        null);
                CommandMonitor.Instance.HandleCommandCompleted();
                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                return true;
            }
            else if(ShowGuardianInterventionForPauseGuardianProtection("Guardian_PauseGuardianProtection", commandSettings))
            {
                CommandMonitor.Instance.HandleCommandCompleted();
                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                return true;
            }
            else
            {
                CommandMonitor.Instance.LogCancelledCommand(commandSettings);
                return false;
            }
        }

        /// <summary>
        /// Shows the intervention window modally, with the view model and window referencing each
        /// other. A window result of null counts as declined.
        /// </summary>
        private bool ShowGuardianInterventionForPauseGuardianProtection(string revitCommandId, PostableCommandSettings commandSettings)
        {
            CompanySettings.GuardianInterventionView view = new CompanySettings.GuardianInterventionView();
            CompanySettings.GuardianInterventionViewModel viewModel = CompanySettings.GuardianInterventionViewModel.CreateForMasterPostableCommand(null,
                                                                                                                                        commandSettings,
                                                                                                                                        null,
                                                                                                                                        revitCommandId, 
                                                                                                                                        null,
                                                                                                                                        null,
                                                                                                                                        null,
                                                                                                                                        false,
                                                                                                                                        null);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            viewModel.IsForCompanyLevelCommand = true;
            bool isInterventionOk = view.ShowDialog() ?? false;
            // The admin message is added only when the settings carry no message of their own, so
            // an existing message is never extended.
            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) &&
                !string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
            {
                commandSettings.MessageRtf += viewModel.AdminMessageRtf;
            }
            return isInterventionOk;

        }

        /// <summary>
        /// Flips the global flag first, then updates the button to match. Going to paused needs at
        /// least one checked toggle; with none, it shows a notice and flips the flag back, so the
        /// click ends with nothing changed.
        /// </summary>
        private void OnPauseOrResumeClick()
        {
            GuardianPausedFeatureFlags.IsWholeGuadianActive =
                !GuardianPausedFeatureFlags.IsWholeGuadianActive;
            if (GuardianPausedFeatureFlags.IsWholeGuadianActive)
            {
                // Resuming restores the on image, the Pause title and the enabled toggles, then
                // resets every flag.
                RevitRibbonUtils.SetImageAndMenuTitle(multiOptionPullDownMenuButton, "onLight", "Pause");
                RevitRibbonUtils.EnableOrDisableMenuItems(multiOptionPullDownMenuButton, true);
                HandleOnResume();
            }
            else
            {
                // Only RibbonToggleButton items count, so the title row and separator are ignored.
                var selctedItem = ((RibbonListButton)this.multiOptionPullDownMenuButton).Items.Where(x => x is RibbonToggleButton).Cast<RibbonToggleButton>().Where(x => x.IsChecked).ToList();
                if (!selctedItem.Any())
                {
                    System.Windows.MessageBox.Show(Properties.Resources.PauseMenu_NoItemSelected, Properties.Resources.RevitRibbon_Pause_Caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    GuardianPausedFeatureFlags.IsWholeGuadianActive = !GuardianPausedFeatureFlags.IsWholeGuadianActive;
                    return;
                }
                RevitRibbonUtils.SetImageAndMenuTitle(multiOptionPullDownMenuButton, "offLight", "Resume");
                // Toggles are disabled while paused, so the set of paused features stays fixed
                // until resume.
                RevitRibbonUtils.EnableOrDisableMenuItems(multiOptionPullDownMenuButton, false);

                HandleOnPause(multiOptionPullDownMenuButton);
            }
        }

        /// <summary>
        /// Walks only the checked toggles, so each of their flags ends false (paused), while flags
        /// for unchecked toggles keep their current value. Toggles whose Id matches no case are
        /// skipped.
        /// </summary>
        private void HandleOnPause(RibbonChecklistButton multiOptionPullDownMenuButton)
        {
            var isRefreshMenu = false;

            var selctedItem = ((RibbonListButton)multiOptionPullDownMenuButton).Items.Where(x => x is RibbonToggleButton).Cast<RibbonToggleButton>().Where(x => x.IsChecked).ToList();
            foreach (var item in selctedItem)
            {
                // Id holds the enum's integer value as text, set when the toggle was created; a
                // non-numeric Id would throw here.
                var id = Convert.ToInt32(item.Id);

                switch (id)
                {
                    case (int)MultiOptionMenuItems.IncomingScanningAndProcessing:
                        GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive = !item.IsChecked;
                        break;
                    case (int)MultiOptionMenuItems.MessagesAndPrompts:
                        GuardianPausedFeatureFlags.IsMessagesAndPromptsActive = !item.IsChecked;
                        // These two features require the command bindings to be revised, which
                        // happens once after the loop.
                        isRefreshMenu = true;
                        break;
                    case (int)MultiOptionMenuItems.WorksetManagerRules:
                         GuardianPausedFeatureFlags.IsWorksetManagerRulesActive = !item.IsChecked;
                        isRefreshMenu = true;
                        break;
                    case (int)MultiOptionMenuItems.SyncWithCentralTrafficControl:
                        GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive = !item.IsChecked;
                        // Sync traffic settings are refreshed on a worker thread, so the click
                        // does not wait on each project's update.
                        Task.Run(HandleSyncTrafficAction);
                        break;
                    case (int)MultiOptionMenuItems.SyncPropertiesAutomation:
                        GuardianPausedFeatureFlags.IsSyncPropertiesAutomationActive = !item.IsChecked;
                        break;
                    case (int)MultiOptionMenuItems.ViewportAutomation:
                        GuardianPausedFeatureFlags.IsViewportAutomationActive = !item.IsChecked;
                        break;
                    case (int)MultiOptionMenuItems.FileRegistration:
                        GuardianPausedFeatureFlags.IsFileRegistrationActive = !item.IsChecked;
                        break;
                }
            }
            if (isRefreshMenu)
            {
                GuardianCommandIntervention.Instance.ReviseAllCommandBinding(true);
            }
        }

        /// <summary>
        /// Sets every flag back to true, including the global one, then revises command bindings
        /// and refreshes sync traffic in the background. Being public and static, it needs no
        /// button or handler instance.
        /// </summary>
        public static void HandleOnResume()
        {
            GuardianPausedFeatureFlags.IsWholeGuadianActive = true;
            GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive = true;
            GuardianPausedFeatureFlags.IsMessagesAndPromptsActive = true;
            GuardianPausedFeatureFlags.IsWorksetManagerRulesActive = true;
            GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive = true;
            GuardianPausedFeatureFlags.IsSyncPropertiesAutomationActive = true;
            GuardianPausedFeatureFlags.IsViewportAutomationActive = true;
            GuardianPausedFeatureFlags.IsFileRegistrationActive = true;
            GuardianCommandIntervention.Instance.ReviseAllCommandBinding(true);
            Task.Run(HandleSyncTrafficAction);
        }


        /// <summary>
        /// Looks up open projects only when licensed, and logs otherwise. For each workshared
        /// project whose applicable settings enable sync management, it passes the pause or resume
        /// change to the sync manager, one project at a time. A null IsWorkshared counts as not
        /// workshared.
        /// </summary>
        private static async Task HandleSyncTrafficAction()
        {
            List<Models.ProjectInfo> openProjects = null;
            if (SoapApplication.LicenseInfo_IsAuthorized)
            {
                openProjects = SessionLightCache.Instance.GetOpenProjectInfoList();
            }
            else
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("HandleSyncTrafficAction()", OperationTracker.NewEntry());
            }
            if (openProjects != null)
            {
                foreach (Models.ProjectInfo ssinfo in openProjects)
                {
                    if (ssinfo.IsWorkshared != true) continue;

                    var userSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(ssinfo.ProjectCookieGuid, true);
                    if (userSettings?.EnableSyncManagement == true) //inner scope to say Sync Properties to Traffic is enabled in the UI
                    {
                        await ClientSyncManager.Instance.HandlePauseResumeSettingChanges(ssinfo.ProjectCookieGuid).ConfigureAwait(false);
                    }
                }
            }
        }

        #endregion
    }
}
