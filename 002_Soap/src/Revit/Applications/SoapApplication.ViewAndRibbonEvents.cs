/*
 * Handles Revit view activation and ribbon clicks for the add-in, and detaches its
 * application-level handlers on shutdown. When a view is activated, the registration and settings
 * ribbon buttons are reset for the document, and switching to another document moves the project
 * panel, command bindings and element updaters over to it. Clicks on ribbon items set shared
 * static flags for edit modes and the move command, and some clicks queue a command rebinding
 * through an external event. Clicks on the custom explode and bind-link buttons open a modal
 * intervention dialog through ShowGuardianInterventionView before the command is watched. Those
 * clicks act on the static ActiveViewDocument, which only view activation sets, so a view must
 * have been activated first.
 */
namespace Soap.Revit.Applications
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Caching;
    using System.Threading;
    using System.Windows;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Events;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using Autodesk.Revit.UI.Selection;
    using Autodesk.Windows;
    using Microsoft.ApplicationInsights;
    using Soap;
    using Soap.CompanySettings;
    using Soap.Extensions;
    using Soap.GuardianPropertyContract;
    using Soap.License;
    using Soap.Mapping;
    using Soap.Models;
    using Soap.ProjectCentral;
    using Soap.Properties;
    using Soap.RibbonHelpers;
    using Soap.Revit;
    using Soap.Revit.ExternalEvents;
    using Soap.SessionCaching;
    using Soap.Utils;
    using Soap.WorksetManager;
    using Soap.WorksetManager.Helpers;
    using Window = System.Windows.Window;

    /// <summary>
    /// add-in entry point class. </summary>
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Unregister event we registered
        /// </summary>
        /// <param name="app">The Revit Application</param>
        private void UnregisterControlledApplicationEvents(UIControlledApplication app)
        {
            // Removing a handler with -= does nothing if it was never attached, so this can run
            // safely even when only some of the subscriptions were made.
            app.ControlledApplication.DocumentOpening -= this.DocumentOpening;
            app.ControlledApplication.DocumentCreating -= this.DocumentCreating;
            app.ControlledApplication.DocumentChanged -= DocumentChanged;
            app.ControlledApplication.DocumentOpened -= this.DocumentOpened;
            app.ControlledApplication.DocumentCreated -= this.DocumentCreated;
            app.ControlledApplication.DocumentSaving -= this.DocumentSaving;
            app.ControlledApplication.DocumentSavingAs -= this.DocumentSavingAs;
            app.ControlledApplication.DocumentSavedAs -= this.DocumentSavedAs;
            app.ControlledApplication.DocumentSaved -= this.DocumentSaved;
            app.ControlledApplication.DocumentClosed -= this.DocumentClosed;
            app.ControlledApplication.DocumentClosing -= this.DocumentClosing;
            app.ControlledApplication.DocumentSynchronizedWithCentral -= this.DocumentSynchronizedWithCentral;
            app.ControlledApplication.DocumentSynchronizingWithCentral -= this.DocumentSynchronizingWithCentral;
            app.ControlledApplication.WorksharedOperationProgressChanged -= this.OnWorksharedOperationProgressChanged;
            app.ControlledApplication.DocumentReloadingLatest -= this.DocumentReloadingLatest;
            app.ControlledApplication.DocumentReloadedLatest -= this.DocumentReloadedLatest;
            app.ControlledApplication.ApplicationInitialized -= this.ApplicationInitialized;
            app.ControlledApplication.FailuresProcessing -= this.ControlledApplication_FailuresProcessing;
            app.ViewActivated -= this.App_ViewActivated;
            app.DialogBoxShowing -= this.App_DialogBoxShowing;
            app.DisplayingOptionsDialog -= this.App_DisplayingOptionsDialog;

            app.ControlledApplication.FamilyLoadedIntoDocument -= this.ControlledApplication_FamilyLoadedIntoDocument;
            app.ControlledApplication.FamilyLoadingIntoDocument -= this.ControlledApplication_FamilyLoadingIntoDocument;
            app.ControlledApplication.ElementTypeDuplicated -= this.ControlledApplication_ElementTypeDuplicated;
            app.ThemeChanged -= this.App_ThemeChanged;
        }

        /// <summary>
        /// Register Application events
        /// </summary>
        /// <param name="app">The Autodesk Revit Application</param>
        private void RegisterApplicationEvent(Autodesk.Revit.ApplicationServices.Application app)
        {
            // This subscription is made on the database-level Application object rather than on
            // the UIControlledApplication that the unregister method above works on.
            app.DocumentWorksharingEnabled += this.DocumentWorksharingEnabled;
        }

         /// <summary>
         /// Makes the toggle button's checked state match whether the project panel is open. Before
         /// AddProjectCentralToggleButton has created the button, the field is null and nothing
         /// happens.
         /// </summary>
         public static void RefreshProjectCentralState()
        {
            var canvasOpen = ProjectCentralViewModel.IsProjectInsightOpen;
            if (projectCentralToggleButton != null)
            {
                projectCentralToggleButton.IsChecked = canvasOpen;
            }
        }

        /// <summary>
        /// Creates the project toggle button and adds it to the given panel source. With a null
        /// source no button is made, and RefreshProjectCentralState then stays a no-op.
        /// </summary>
        private static void AddProjectCentralToggleButton(RibbonHelpers rHelpers, RibbonPanelSource noNamePanelSource)
        {
            var ribbon = ComponentManager.Ribbon;

            if (noNamePanelSource != null)
            {
                // The button is kept in a static field so RefreshProjectCentralState can update
                // its checked state later without searching the ribbon.
                projectCentralToggleButton = rHelpers.CreateRibbonToggleButtonData(Resources.Common_Ribbon_ProjectCentral, "ProjectCentral", new Commands.ProjectCentralCommandHandler(), projectCentralCommandParameterOptions, Resources.Common_Ribbon_ProjectCentral);
                projectCentralToggleButton.Orientation = System.Windows.Controls.Orientation.Vertical;
                noNamePanelSource.Items.Add(projectCentralToggleButton);
            }
        }

        /// <summary>
        /// Document of the most recently activated view. It is null until the first activation, and
        /// the ribbon click handler uses it as the target of explode and bind-link interventions.
        /// </summary>
        private static Document ActiveViewDocument { get; set; }

        /// <summary>
        /// View activated event handler
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The Arguments associated with the event that is being handled</param>
        private void App_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                // Runs before the license gate, so the registration buttons follow the newly
                // active document even when the license is not authorized.
                EnsureCorrectRegistrationSettingPushButton(e.Document);

                if (LicenseInfo_IsAuthorized == false)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(this.App_ViewActivated)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - App_ViewActivated", () => ot);

                // Set before any per-document work, so ribbon clicks that come after this point
                // use the new document even if a later step throws.
                ActiveViewDocument = e.Document;

                // The first activation has no previous view, so this is null then.
                Document previousViewDocument = e.PreviousActiveView?.Document;

                // Everything inside runs only when the document changes. Moving between two views
                // of the same project (same title and path) skips the panel switch, the rebinding
                // and the updater cleanup.
                if (RevitUtils.AreDocumentSame_ByTitleAndPath(previousViewDocument, ActiveViewDocument) == false)
                {
                    if (ProjectCentralViewModel.IsProjectInsightOpen)
                    {
                        ProjectCentralViewModel.Instance.ChangeDocumentAsync(ActiveViewDocument);
                    }

                    GuardianCommandIntervention.Instance.ReviseCommandBinding(ActiveViewDocument);

                    // Updaters that were registered against the previous document are unregistered
                    // from it. The IsValidObject check skips a document that is no longer usable,
                    // and any exception from the registry is ignored so the rest of the handler
                    // still runs.
                    if (previousViewDocument?.IsValidObject == true)
                    {
                        try
                        {
                            if (NewElementUpdaterId != null && UpdaterRegistry.IsUpdaterRegistered(NewElementUpdaterId, previousViewDocument))
                            {
                                UpdaterRegistry.UnregisterUpdater(NewElementUpdaterId, previousViewDocument);
                            }

                            if (ChangedElementUpdaterId != null && UpdaterRegistry.IsUpdaterRegistered(ChangedElementUpdaterId, previousViewDocument))
                            {
                                UpdaterRegistry.UnregisterUpdater(ChangedElementUpdaterId, previousViewDocument);
                            }

                            if (PastedElementUpdaterId != null && UpdaterRegistry.IsUpdaterRegistered(PastedElementUpdaterId, previousViewDocument))
                            {
                                UpdaterRegistry.UnregisterUpdater(PastedElementUpdaterId, previousViewDocument);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Empties the copy/paste element list that was built up while the previous
                    // document was active, so its entries are not carried over to the new one.
                    if (ExecuteRuleHelper.CopyAndPasteElements?.Any() == true)
                    {
                        ExecuteRuleHelper.CopyAndPasteElements.Clear();
                    }
                }

                // One-shot flag. When a family document was opened by code, only its preview view
                // is left open: if more than one view is open and the preview view is one of them,
                // every other view is closed. For example, with three open views including the
                // preview view, two are closed; if the preview view is not open, none are. The
                // flag is cleared afterwards even if this fails.
                if (RevitUtils.OPENING_FAMILY_VIA_CODE_CLOSENONDEFAULT)
                {
                    try
                    {
                        if (ActiveViewDocument.IsFamilyDocument)
                        {
                            UIDocument uidoc = new UIDocument(ActiveViewDocument);
                            var defaultViewId = ActiveViewDocument.GetDocumentPreviewSettings()?.PreviewViewId;

                            var openViewUiViews = uidoc.GetOpenUIViews();
                            if (openViewUiViews.Count > 1)
                            {
                                if (openViewUiViews.Any(x => x.ViewId == defaultViewId))
                                {
                                    openViewUiViews.Where(x => x.ViewId != defaultViewId).ToList().ForEach(x => { x.Close(); });
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    RevitUtils.OPENING_FAMILY_VIA_CODE_CLOSENONDEFAULT = false;
                }

                // If SHEET, then invoke guardian intervention as appropriate
                var isCurrentSheet_OrView = RevitUtils.IsSheetOrViewList(e.CurrentActiveView);
                var isPreviousSheet_OrView = RevitUtils.IsSheetOrViewList(e.PreviousActiveView);

                // Delete-command bindings are reset only when activation crosses between a sheet
                // or view list and any other view. Sheet to sheet, or plan to section, changes
                // nothing. Entering a sheet passes only the last flag as true; leaving one passes
                // all four as true.
                if (isCurrentSheet_OrView != isPreviousSheet_OrView)
                {
                    if (isCurrentSheet_OrView)
                    {
                        GuardianCommandIntervention.Instance.ResetDeleteCommandBinding(e.Document, false, false, false, true);
                    }
                    else
                    {
                        GuardianCommandIntervention.Instance.ResetDeleteCommandBinding(e.Document, true, true, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error " + ex.AllDetails(), () => ot);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                // This runs on every activation, including the early return for an unlicensed
                // user, so the unsaved-changes dialog state never carries over into the next view.
                Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                this.ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved = null;

                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - App_ViewActivated", () => ot);
                }
            }
        }

        /// <summary>
        /// All three buttons are hidden or disabled first, and then at most one is turned back on.
        /// If the document is invalid or the user is not an admin, all stay off. For an admin whose
        /// project registration is inactive, the family button is shown for a family document and
        /// the project button otherwise. For an active registration, the settings button is enabled
        /// only if the user has admin rights on that project.
        /// </summary>
        internal static void EnsureCorrectRegistrationSettingPushButton(Document document)
        {
            if (document?.IsValidObject == true)
            {
                if (LicenseInfo?.HasAdminPriviledges == true)
                {
                    // The chained assignment sets all three properties to false in one statement.
                    registerProjectPushButton.Visible = projectSettingsRibbonButton.IsEnabled = registerFamilyPushButton.Visible = false;

                    string soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(document);

                    if (SessionLightCache.Instance.IsProjectRegistrationActive(soapDocumentCookie) == false)
                    {
                        if (document.IsFamilyDocument)
                        {
                            registerFamilyPushButton.Visible = true;
                        }
                        else
                        {
                            registerProjectPushButton.Visible = true;
                        }
                    }
                    else
                    {
                        if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie))
                        {
                            projectSettingsRibbonButton.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    registerProjectPushButton.Visible = projectSettingsRibbonButton.IsEnabled = registerFamilyPushButton.Visible = false;
                }
            }
            else
            {
                registerProjectPushButton.Visible = projectSettingsRibbonButton.IsEnabled = registerFamilyPushButton.Visible = false;
            }
        }

        /// <summary>
        /// Set to true when the move ribbon button is clicked; nothing in this handler sets it back
        /// to false.
        /// </summary>
        public static bool IsMoveCommandActive { get; set; }

        /// <summary>
        /// Add event subscription to Revit Ribbon Tab for intervention
        /// </summary>
        private void HookEventsToRibbonTabsForIntervention()
        {
            // The Modify tab is looked up by its ribbon id. If it is not present, no handlers are
            // attached.
            modifyTab = ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Id == "Modify");

            if (modifyTab != null)
            {
                modifyTab.Panels.CollectionChanged += this.OnPanelsChanged;
                // Removing the handler before adding it means it stays attached only once, even if
                // this method is called again.
                ComponentManager.UIElementActivated -= this.OnRibbonButtonClicked;
                ComponentManager.UIElementActivated += this.OnRibbonButtonClicked;
            }
        }

        /// <summary>
        /// Event handler for UI element activated (where we track modify tab activation).
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The Arguments associated with the event that is being handled.</param>
        private void OnRibbonButtonClicked(object sender, UIElementActivatedEventArgs e)
        {
            // The whole handler is wrapped in a try block so a failure while reacting to a ribbon
            // click is logged instead of propagating into the ribbon.
            try
            {
                if (LicenseInfo_IsAuthorized == false)
                {
                    return;
                }

                if (e?.Item != null && e.Item.Id != null)
                {
                    if (e.Item.Id == "ID_EDIT_MOVE" && e.Item is Autodesk.Windows.RibbonButton)
                    {
                        IsMoveCommandActive = true;
                    }

                    // On entry to an edit mode, the mode flags are cleared and then set again from
                    // the item id. ID_INPLACE_COMPONENT sets the model-in-place flag, and the
                    // masking or filled region ids set the region flag; neither of these queues a
                    // rebind on entry. Any other edit-mode entry queues a forced rebind straight
                    // away. For region and in-place modes, the rebind is queued later when their
                    // exit button is clicked.
                    if (GuardianCommandIntervention.IsEditModeEntryButtonClicked(e.Item.Id))
                    {
                        GuardianCommandIntervention.EnteringIntoModelInPlace = false;
                        GuardianCommandIntervention.EnteringIntoRegionMode = false;
                        GuardianCommandIntervention.EnteringIntoAnEditMode = true;

                        if (string.Equals(e.Item.Id, "ID_INPLACE_COMPONENT"))
                        {
                            GuardianCommandIntervention.EnteringIntoModelInPlace = true;
                        }
                        else
                        {
                            if (string.Equals(e.Item.Id, "ID_MASKING_REGION") || string.Equals(e.Item.Id, "ID_OBJECTS_FILLED_REGION") || string.Equals(e.Item.Id, "Region_Split_Button"))
                            {
                                GuardianCommandIntervention.EnteringIntoRegionMode = true;
                            }
                            else
                            {
                                ReviseAllCommandBindingExternalEvent.Options.ForceRebinding = true;
                                ReviseCommandBindingExternalEvent.CheckAndRaise();
                            }
                        }
                    }
                    else if (GuardianCommandIntervention.EnteringIntoRegionMode && GuardianCommandIntervention.IsEditModeExitButtonClicked(e.Item.Id))
                    {
                        ReviseAllCommandBindingExternalEvent.Options.ForceRebinding = true;
                        ReviseCommandBindingExternalEvent.CheckAndRaise();
                    }
                    else if (GuardianCommandIntervention.EnteringIntoModelInPlace && GuardianCommandIntervention.IsModelInPlaceEditModeExitButtonClicked(e.Item.Id))
                    {
                        ReviseAllCommandBindingExternalEvent.Options.ForceRebinding = true;
                        ReviseCommandBindingExternalEvent.CheckAndRaise();
                    }

                    // All three explode ids look up the settings entry whose command code is the
                    // full-explode id, so partial explode and the split button share that entry.
                    // If no workspace info is fetched, the click gets no intervention at all.
                    if (e.Item.Id == guardianCustomButtonId_FullExplode || e.Item.Id == guardianCustomButtonId_PartialExplode || e.Item.Id == guardianCustomButtonId_ExplodeSplitButton)
                    {
                        if (RevitSessionLocal.Instance.FetchWorkspaceInfo() != null)
                        {
                            UserInteractionSettings applicableUserSettings = ActiveViewDocument.GetApplicableUserInteractionSettings(true);

                            // The before-state is captured before the dialog is shown, so a change
                            // can be compared against it later if the user goes ahead.
                            CommandMonitor.Instance.CaptureBeforeData(ActiveViewDocument, applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_FullExplode));

                            bool response = ShowGuardianInterventionView(ActiveViewDocument, applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_FullExplode), guardianCustomButtonId_FullExplode);

                            PostableCommandSettings postableCommandSetting = applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_FullExplode);

                            // When the user accepts, the custom split button is hidden, Revit's
                            // own split button is shown, and the command is watched. When the user
                            // declines, only a cancellation is logged.
                            if (response)
                            {
                                SetButtonVisibility(this.explodedSplitButton_Guardian, false);
                                SetButtonVisibility(this.explodedSplitButton_Revit, true);

                                CommandMonitor.Instance.WatchFor(ActiveViewDocument, postableCommandSetting);
                            }
                            else
                            {
                                CommandMonitor.Instance.LogCancelledCommand(postableCommandSetting);
                            }
                        }
                    }
                    else if (e.Item.Id == guardianCustomButtonId_BindLink)
                    {
                        // Follows the same path as explode, but uses the bind-link settings entry.
                        // On acceptance, SetVisibilityOfBindLinkButton is called with false for
                        // the Revit bind-link button.
                        if (RevitSessionLocal.Instance.FetchWorkspaceInfo() != null)
                        {
                            UserInteractionSettings applicableUserSettings = ActiveViewDocument.GetApplicableUserInteractionSettings(true);

                            CommandMonitor.Instance.CaptureBeforeData(ActiveViewDocument, applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_BindLink));

                            bool response = ShowGuardianInterventionView(ActiveViewDocument, applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_BindLink), guardianCustomButtonId_BindLink);

                            PostableCommandSettings postableCommandSetting = applicableUserSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_BindLink);

                            if (response)
                            {
                                SetVisibilityOfBindLinkButton(false, this.bindLinkButton_Revit);

                                CommandMonitor.Instance.WatchFor(ActiveViewDocument, postableCommandSetting);
                            }
                            else
                            {
                                CommandMonitor.Instance.LogCancelledCommand(postableCommandSetting);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Error - OnRibbonButtonClicked " + ex.AllDetails());
            }
        }

        /// <summary>
        /// Returns whether the command may go ahead. With no settings it returns true and shows
        /// nothing. In Monitor mode no dialog is shown and the result comes from
        /// LogToUserEventAndSendEmail. Otherwise the modal dialog decides, and only a dialog result
        /// of true counts, so closing the window without a result gives false. Any allowed result
        /// with settings marks them AllowTemporarily.
        /// </summary>
        internal static bool ShowGuardianInterventionView(Document document, PostableCommandSettings commandSettings, string primaryGuardianButtonId)
        {
            bool response;
            if (commandSettings != null)
            {
                var soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(document);
                // The effective mode is resolved for this document's cookie, so the same command
                // can be treated differently in different projects.
                InterventionModeType interventionMode = GuardianCommandIntervention.GetInterventionMode(commandSettings.GetEffectiveModeType(soapDocumentCookie));

                if (interventionMode != InterventionModeType.Monitor)
                {
                    var guardianInterventionView = new GuardianInterventionView();
                    GuardianInterventionViewModel guardianInterventionViewModel = GuardianInterventionViewModel.CreateForMasterPostableCommand(document, commandSettings, null, ribbonButtonId: primaryGuardianButtonId);

                    guardianInterventionView.DataContext = guardianInterventionViewModel;
                    // The view model keeps a reference to its window so it can close the window
                    // and set its dialog result.
                    guardianInterventionViewModel.AssociatedWindow = guardianInterventionView;

                    bool? dialogResult = guardianInterventionView.ShowDialog();

                    // An admin message is copied from the view model into the settings only when
                    // the settings have none, so an existing message is never overwritten.
                    if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && string.IsNullOrWhiteSpace(guardianInterventionViewModel.AdminMessageRtf) == false)
                    {
                        commandSettings.MessageRtf = guardianInterventionViewModel.AdminMessageRtf;
                    }

                    response = dialogResult == true;
                }
                else
                {
                    response = LogToUserEventAndSendEmail(document, commandSettings, interventionMode);
                }
            }
            else
            {
                response = true;
            }

            if (response && commandSettings != null)
            {
                commandSettings.AllowTemporarily = true;
            }

            return response;
        }

        /// <summary>
        /// Unlike ShowGuardianInterventionView, this always shows the dialog whatever the mode, and
        /// passes the restricted families to the view model. commandSettings must not be null,
        /// because its MessageRtf is read. The user's comment is copied into the event data whether
        /// or not the dialog was accepted.
        /// </summary>
        private static bool ShowGuardianInterventionForEditFamilyProtection(Document document, string revitCommandId, PostableCommandSettings commandSettings, GuardianCommandIntervention.CommandBindingIntervention.UserEventDataForRules userEventDataForHideElementsInView, List<Tuple<Family, ElementProtectionExtensibleSetting>> selectedRestrictedElements)
        {
            var guardianInterventionView = new GuardianInterventionView();
            GuardianInterventionViewModel guardianInterventionViewModel = GuardianInterventionViewModel.CreateForMasterPostableCommand(document, commandSettings, null, ribbonButtonId: revitCommandId, selectedRestrictedElements: selectedRestrictedElements);

            guardianInterventionView.DataContext = guardianInterventionViewModel;
            guardianInterventionViewModel.AssociatedWindow = guardianInterventionView;

            bool? response = guardianInterventionView.ShowDialog();

            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && string.IsNullOrWhiteSpace(guardianInterventionViewModel.AdminMessageRtf) == false)
            {
                commandSettings.MessageRtf = guardianInterventionViewModel.AdminMessageRtf;
            }

            userEventDataForHideElementsInView.UserComment = guardianInterventionViewModel.UserComment;

            return response == true;
        }

        /// <summary>
        /// Company-level variant: the view model is created with no document and is flagged as
        /// company-level before the dialog opens. The result is true only if the dialog returns
        /// true.
        /// </summary>
        private bool ShowGuardianInterventionForUpgradeProtection(string revitCommandId, PostableCommandSettings commandSettings)
        {
            WorkspaceInfo workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            var guardianInterventionView = new GuardianInterventionView();
            GuardianInterventionViewModel guardianInterventionViewModel = GuardianInterventionViewModel.CreateForMasterPostableCommand((Document)null, commandSettings, null, ribbonButtonId: revitCommandId);

            guardianInterventionView.DataContext = guardianInterventionViewModel;
            guardianInterventionViewModel.AssociatedWindow = guardianInterventionView;
            // Set after the view model is created but before ShowDialog, so the dialog opens
            // already in company-level mode.
            guardianInterventionViewModel.IsForCompanyLevelCommand = true;

            bool? response = guardianInterventionView.ShowDialog();

            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && string.IsNullOrWhiteSpace(guardianInterventionViewModel.AdminMessageRtf) == false)
            {
                commandSettings.MessageRtf = guardianInterventionViewModel.AdminMessageRtf;
            }

            return response == true;
        }
    }
}
