/*
 * Reacts to new ribbon panels by swapping Revit's own Explode split button and Bind Link button
 * for look-alike replacements. The swap happens when the active document is registered and active
 * and the setting for the matching command code exists and is not temporarily allowed; otherwise
 * the native controls stay visible. OnPanelsChanged locates panels with FindPanel, builds missing
 * replacements once through CreateSplitButton and CreateButton, and toggles visibility through
 * SetButtonVisibility and SetVisibilityOfBindLinkButton. The button and panel fields persist
 * across events, so a later event reuses earlier replacements and can restore a native button it
 * removed. Further helpers show the intervention dialog for company-level checks, collect
 * protected families from the selection, and record a user event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.ProtectedFamilies;
using Soap.Utils;
using UIFramework;


namespace Soap.Revit.Applications;


public partial class SoapApplication : IExternalApplication
{
        #region Guardian Intervention methods

        /// <summary>
        /// Shows the intervention dialog modally for the save-over-early-version case, with no
        /// document or command object, only the ribbon id. It returns true only when the dialog
        /// closes with a true result. Afterwards the admin's RTF message is copied into the
        /// settings only if the settings had none, so an existing message is never replaced.
        /// </summary>
        private bool ShowGuardianInterventionForSaveOverEarlyVersionProtection(string revitCommandId, PostableCommandSettings commandSettings)
        {
            var guardianInterventionView = new GuardianInterventionView();
            var guardianInterventionVM = GuardianInterventionViewModel.CreateForMasterPostableCommand(document: null, postableCommandSettings: commandSettings, postableCommand: null, ribbonButtonId: revitCommandId);
            guardianInterventionView.DataContext = guardianInterventionVM;
            guardianInterventionVM.AssociatedWindow = guardianInterventionView;

            // Set before ShowDialog because ShowDialog blocks until the window closes, so a value
            // set afterwards would not reach the visible dialog.
            guardianInterventionVM.IsForCompanyLevelCommand = true;
            // ShowDialog yields a nullable bool; a null result (window closed without a result)
            // counts as false.
            var result = guardianInterventionView.ShowDialog() ?? false;

            // Copies only when the settings text is null or whitespace and the view model produced
            // a non-blank message. Example: settings text "" and admin text "{\rtf1 x}" gives the
            // admin text; settings text already filled leaves it untouched.
            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && !string.IsNullOrWhiteSpace(guardianInterventionVM.AdminMessageRtf))
            {
                commandSettings.MessageRtf = guardianInterventionVM.AdminMessageRtf;
            }

            return result;
        }

        /// <summary>
        /// Same flow as the early-version case, but for opening a central file. The admin message
        /// is joined onto the blank existing text with +=. When the existing text is null, the
        /// concatenation yields just the admin text.
        /// </summary>
        private bool ShowGuardianInterventionForOpenCentralFileProtection(string revitCommandId, PostableCommandSettings commandSettings)
        {
            var guardianInterventionView = new GuardianInterventionView();
            var guardianInterventionVM = GuardianInterventionViewModel.CreateForMasterPostableCommand(document: null, postableCommandSettings: commandSettings, postableCommand: null, ribbonButtonId: revitCommandId);
            guardianInterventionView.DataContext = guardianInterventionVM;
            guardianInterventionVM.AssociatedWindow = guardianInterventionView;

            guardianInterventionVM.IsForCompanyLevelCommand = true;
            var result = guardianInterventionView.ShowDialog() ?? false;

            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && !string.IsNullOrWhiteSpace(guardianInterventionVM.AdminMessageRtf))
            {
                commandSettings.MessageRtf += guardianInterventionVM.AdminMessageRtf;
            }

            return result;
        }

        /// <summary>
        /// File-opening variant. The view is built with an explicit null parent and width, and no
        /// ribbon id is handed to the view model.
        /// </summary>
        private bool ShowGuardianInterventionForFileOpeningProtection(PostableCommandSettings commandSettings)
        {
            // No document or command id is passed for file opening.
            var guardianInterventionView = new GuardianInterventionView(parentWindow: null, width: null);
            var guardianInterventionVM = GuardianInterventionViewModel.CreateForMasterPostableCommand(document: null, postableCommandSettings: commandSettings, postableCommand: null);
            guardianInterventionView.DataContext = guardianInterventionVM;
            guardianInterventionVM.AssociatedWindow = guardianInterventionView;

            guardianInterventionVM.IsForCompanyLevelCommand = true;
            var result = guardianInterventionView.ShowDialog() ?? false;

            if (string.IsNullOrWhiteSpace(commandSettings.MessageRtf) && !string.IsNullOrWhiteSpace(guardianInterventionVM.AdminMessageRtf))
            {
                commandSettings.MessageRtf = guardianInterventionVM.AdminMessageRtf;
            }

            return result;
        }

        /// <summary>
        /// Pairs each family behind the selected family instances with its protection setting and
        /// keeps only pairs whose setting is non-null. Selected elements that are not family
        /// instances drop out at the cast. Example: three selected instances of two types from one
        /// family give one family id; if that family has no protection info, the result is an empty
        /// list.
        /// </summary>
        private List<Tuple<Autodesk.Revit.DB.Family, ElementProtectionExtensibleSetting>> GetProtectedFamiliesFromSelection(Autodesk.Revit.DB.Document document)
        {
            List<Tuple<Autodesk.Revit.DB.Family, ElementProtectionExtensibleSetting>> tuples = null;
            var ui = new Autodesk.Revit.UI.UIDocument(document);
            if (ui != null)
            {
                // Goes from selection ids to elements, then to each instance's Symbol.Family.Id.
                // Non-instances and missing symbols give null, which WhereNN removes. Distinct
                // collapses instances that share a family.
                var familyIds = ui.Selection.GetElementIds().Select(x => document.GetElement(x)).Where(x => x != null).Select(x => (x as Autodesk.Revit.DB.FamilyInstance)?.Symbol?.Family?.Id)
                    .WhereNN()?.Distinct()?.ToList();
                var families = familyIds?.Select(x => document.GetElement(x) as Autodesk.Revit.DB.Family).WhereNN()?.ToList();
                // GetFamilyProtectionInfo may return nothing, so the setting is read null-safely,
                // and the Where drops families whose Item2 ended up null.
                tuples = families?.Select(x => new Tuple<Autodesk.Revit.DB.Family, ElementProtectionExtensibleSetting>(
                    x, (ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(x)?.FamilyProtectionSetting)))?.Where(x => x.Item2 != null)?.ToList();
            }

            return tuples;
        }

        #endregion

        /// <summary>
        /// When a document is given, pushes an intermediate user-event entry to CommandMonitor and
        /// returns true. The entry carries the monitor activity label, the settings' email flag and
        /// the intervention mode. A null document records nothing and returns false.
        /// </summary>
        private static bool LogToUserEventAndSendEmail(Autodesk.Revit.DB.Document document, PostableCommandSettings commandSettings, Mapping.InterventionModeType interventionModeType)
        {
            if (document != null)
            {
                var triggeredPostableCommandName = commandSettings.CommandName;
                var projectCookie = document.GetProjectCookie();
                var projectName = document.GetProjectNameWithExtension();
                var attemptedActivity = Properties.Resources.DialogValue_ActivityInterventionMode_Monitor;
                var unauthorizedUserName = string.Empty;
                var projectStatus = string.Empty;
                var startDate = string.Empty;
                var endDate = string.Empty;
                // The email flag falls back to false when the settings or their SendEmail value
                // are null.
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(unauthorizedUserName, attemptedActivity, commandSettings?.SendEmail ?? false, projectStatus, startDate, endDate,
                    modeType: interventionModeType, commandSettings: commandSettings);
                return true;
            }

            return false;
        }


        #region Panel events

        /// <summary>
        /// Handler for changes in the ribbon panel collection. It acts only on added panels, and
        /// both the Explode and the Bind Link panel may arrive in the same batch. Exceptions are
        /// logged in the catch and not rethrown, so a failure here ends only this handler run.
        /// </summary>
        private void OnPanelsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                // Reset on every panel change, before the license check, so even an unlicensed
                // session clears the flag.
                IsMoveCommandActive = false;
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(OnPanelsChanged)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(OnPanelsChanged)}()", () => ot);

                // Remove, Replace, Move and Reset notifications are ignored; only newly added
                // panels can carry the buttons to swap.
                if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    return;
                }

                if (e.NewItems == null)
                {
                    return;
                }

                // Each panel is looked up independently in the new items; either, both or neither
                // may be present.
                RvtRibbonPanel panel_Revit = null, bindLinkPanel_Revit = null;
                panel_Revit = FindPanel(e, "Dialog_Essentials_ImportInstanceExplode", e.NewItems);
                bindLinkPanel_Revit = FindPanel(e, "Dialog_Essentials_RvtLinkInstanceStdDbar", e.NewItems);
                if (panel_Revit != null)
                {
                    // The native split button is located by its full panel:control id. If it is
                    // missing, the handler returns here, which also skips the Bind Link handling
                    // for this event.
                    this.explodedSplitButton_Revit = panel_Revit.FindItem("Dialog_Essentials_ImportInstanceExplode:Control_Essentials_ImportPartialExplode_RibbonListButton", true) as Autodesk.Windows.RibbonSplitButton;
                    if (this.explodedSplitButton_Revit == null)
                    {
                        return;
                    }

                    // Replacements are first searched in the panel, so a panel that already holds
                    // buttons inserted earlier reuses them instead of gaining copies.
                    var includeExemptedButton = panel_Revit.FindItem(SoapApplication.guardianCustomButtonId_FullExplode, true);
                    var onlyModelLinksButton = panel_Revit.FindItem(SoapApplication.guardianCustomButtonId_PartialExplode, true);
                    this.explodedSplitButton_Guardian = panel_Revit.FindItem(SoapApplication.guardianCustomButtonId_ExplodeSplitButton, true) as Autodesk.Windows.RibbonSplitButton;
                    var showGuardianButton = LicenseInfo_IsAuthorized;
                    if (showGuardianButton)
                    {
                        var docCookie = Mapping.MappingHelper.GetSoapDocumentCookie(ActiveViewDocument);
                        var isDocumentActive = false;
                        // The document counts as active only when the user is not a project admin
                        // (or admin experience is enabled), messages and prompts are active, and
                        // the active view document is valid. Example: an admin with
                        // EnableUserExperienceForAdmins false makes the negated test false,
                        // isDocumentActive stays false, and the native button is shown.
                        if (!(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(docCookie) && !GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                            && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                            && (ActiveViewDocument?.IsValidObject ?? false))
                        {
                            isDocumentActive = RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(docCookie);
                        }

                        // Workspace info must also be available; without it the else branch keeps
                        // the native button.
                        if (isDocumentActive && RevitSessionLocal.Instance.FetchWorkspaceInfo() != null)
                        {
                            // The whole replacement split button is governed by the setting whose
                            // command code equals the full-explode button id.
                            var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(docCookie, true);
                            var includeExemptedSetting = userInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == SoapApplication.guardianCustomButtonId_FullExplode);
                            // No matching setting, or one marked as temporarily allowed, means the
                            // native Explode split button stays in use.
                            if (includeExemptedSetting == null || includeExemptedSetting.AllowTemporarily)
                            {
                                showGuardianButton = false;
                            }
                            else
                            {
                                // Created only once; the field keeps it for later panel events,
                                // which just refresh its command handler.
                                if (this.explodedSplitButton_Guardian == null)
                                {
                                    this.explodedSplitButton_Guardian = CreateSplitButton(
                                        image: "link_partially_explode",
                                        name: "Explode",
                                        id: guardianCustomButtonId_ExplodeSplitButton,
                                        tooltipText: "Disassembles the import symbol one level to its next highest level of elements.",
                                        descriptionText: "When you perform a partial explode, the import symbol yields nested import symbols. You can continue to partially explode " +
                                        "these nested import symbols until they are converted to Revit elements.",
                                        helpTopic: "HControl_Essentials_ImportPartialExplode");

                                    // When the panel's first source item is a fold panel, the
                                    // replacement goes at index 1 inside it, right after its first
                                    // item; otherwise it is appended to the panel source.
                                    if (panel_Revit.Source.Items[0] is Autodesk.Windows.RibbonFoldPanel sourcePanel)
                                    {
                                        sourcePanel.Items.Insert(1, this.explodedSplitButton_Guardian);
                                    }
                                    else
                                    {
                                        panel_Revit.Source.Items.Add(this.explodedSplitButton_Guardian);
                                    }
                                }
                                else
                                {
                                    // A reused split button gets a fresh dummy command handler on
                                    // each qualifying event.
                                    this.explodedSplitButton_Guardian.CommandHandler = new Revit.Commands.GuardianDummyCommand();
                                }

                                // Full Explode is inserted at index 0 first, and Explode is
                                // inserted at index 0 below it. The resulting order in the split
                                // button is therefore Explode, then Full Explode.
                                if (includeExemptedButton == null)
                                {
                                    var copyButton_Revit = this.explodedSplitButton_Revit.Items[1];
                                    includeExemptedButton = CreateButton(
                                        image: "ribbon-images-link_fully_explode",
                                        name: "Full Explode",
                                        id: guardianCustomButtonId_FullExplode,
                                        tooltipText: "Completely disassembles the import symbol into Revit text, curves, lines, and filled regions.",
                                        descriptionText: "Completely disassembles the import symbol into Revit text, curves, lines, and filled regions.",
                                        helpTopic: "HControl_Essentials_ImportExplode");

                                    this.explodedSplitButton_Guardian.Items.Insert(0, includeExemptedButton);
                                }
                                else
                                {
                                    // The found item is only given a new handler when it is a
                                    // RibbonButton; other item types are left as they are.
                                    if (includeExemptedButton is Autodesk.Windows.RibbonButton button)
                                    {
                                        button.CommandHandler = new Revit.Commands.GuardianDummyCommand();
                                    }
                                }

                                if (onlyModelLinksButton == null)
                                {
                                    var copyButton_Revit = this.explodedSplitButton_Revit.Items[0];
                                    onlyModelLinksButton = CreateButton(
                                        image: "link_partially_explode",
                                        name: "Explode",
                                        id: guardianCustomButtonId_PartialExplode,
                                        tooltipText: "Disassembles the import symbol one level to its next highest level of elements.",
                                        descriptionText: "When you perform a partial explode, the import symbol yields nested import symbols. You can continue to partially explode " +
                                        "these nested import symbols until they are converted to Revit elements.",
                                        helpTopic: "HControl_Essentials_ImportPartialExplode");

                                    // Inserting at index 0 after Full Explode puts this
                                    // partial-explode button first in the drop-down.
                                    this.explodedSplitButton_Guardian.Items.Insert(0, onlyModelLinksButton);
                                }
                                else
                                {
                                    if (onlyModelLinksButton is Autodesk.Windows.RibbonButton button)
                                    {
                                        button.CommandHandler = new Revit.Commands.GuardianDummyCommand();
                                    }
                                }

                            }
                        }
                        else
                        {
                            showGuardianButton = false;
                        }
                    }

                    // Native and replacement controls are shown in opposition. SetButtonVisibility
                    // skips null items, so buttons that were never found or created are ignored.
                    SetButtonVisibility(this.explodedSplitButton_Revit, !showGuardianButton);

                    SetButtonVisibility(includeExemptedButton, showGuardianButton);
                    SetButtonVisibility(onlyModelLinksButton, showGuardianButton);
                    SetButtonVisibility(this.explodedSplitButton_Guardian, showGuardianButton);
                }
                //// Bind Link Panel ////////////////////////////////////////////////////////////////////////////////////
                if (bindLinkPanel_Revit != null)
                {
                    // Stored in the field because SetVisibilityOfBindLinkButton works on this
                    // panel rather than on a parameter.
                    this.bindLinkPanel = bindLinkPanel_Revit;
                    var bindLinkButton_Revit = this.bindLinkPanel.FindItem("ID_BIND_LINK_AS_GROUP", true) as Autodesk.Windows.RibbonButton;
                    var bindLinkButton_Guardian = this.bindLinkPanel.FindItem(guardianCustomButtonId_BindLink, true) as Autodesk.Windows.RibbonButton;
                    // Stops when the native button is neither in the panel now nor remembered from
                    // an earlier event. The field matters because a previous swap may have removed
                    // the native button from the panel, so FindItem no longer finds it.
                    if (this.bindLinkButton_Revit == null && bindLinkButton_Revit == null)
                    {
                        return;
                    }
                    // Together with the previous check, handling continues only when the native
                    // button is present now, or when it was removed earlier and the replacement is
                    // in the panel.
                    if (bindLinkButton_Guardian == null && bindLinkButton_Revit == null)
                    {
                        return;
                    }

                    // The field is only overwritten when the native button was found, so a
                    // reference to a removed button is not lost.
                    if (bindLinkButton_Revit != null)
                    {
                        this.bindLinkButton_Revit = bindLinkButton_Revit;
                    }

                    var showGuardianButton = LicenseInfo_IsAuthorized;
                    if (showGuardianButton)
                    {
                        var docCookie = Mapping.MappingHelper.GetSoapDocumentCookie(ActiveViewDocument);
                        var isDocumentActive = false;
                        // Same activity test as for the Explode panel: admin exemption,
                        // messages-and-prompts flag and a valid active view document, then the
                        // registry check.
                        if (!(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(docCookie) && !GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                            && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                            && (ActiveViewDocument?.IsValidObject ?? false))
                        {
                            isDocumentActive = RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(docCookie);
                        }

                        if (isDocumentActive && RevitSessionLocal.Instance.FetchWorkspaceInfo() != null)
                        {
                            var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(docCookie, true);
                            // Looked up by the Bind Link replacement's id as command code; absent
                            // or temporarily allowed settings keep the native button.
                            var bindLinkSetting = userInteractionSettings.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == SoapApplication.guardianCustomButtonId_BindLink);
                            if (bindLinkSetting == null || bindLinkSetting.AllowTemporarily)
                            {
                                showGuardianButton = false;
                            }
                            else
                            {
                                // Created once and placed at the front of the panel source; later
                                // events only renew its command handler.
                                if (this.bindLinkButton_Guardian == null)
                                {
                                    string image = string.Empty;
                                    image = "BindLink";
                                    this.bindLinkButton_Guardian = CreateButton(
                                        image: image,
                                        name: "Bind Link",
                                        id: guardianCustomButtonId_BindLink,
                                        tooltipText: "Selects the elements and datum to include in a group.",
                                        descriptionText: "Use this tool when you are converting a linked Revit model into a group.",
                                        helpTopic: "HControl_Essentials_BindLinkAsGroup");

                                    this.bindLinkPanel.Source.Items.Insert(0, this.bindLinkButton_Guardian);
                                }
                                else
                                {
                                    if (this.bindLinkButton_Guardian is Autodesk.Windows.RibbonButton button)
                                    {
                                        button.CommandHandler = new Revit.Commands.GuardianDummyCommand();
                                    }
                                }

                            }
                        }
                        else
                        {
                            showGuardianButton = false;
                        }
                    }

                    // Passes the field rather than the local, so a native button removed during an
                    // earlier event can be put back.
                    SetVisibilityOfBindLinkButton(showGuardianButton, this.bindLinkButton_Revit);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with full details and swallowed; ribbon state may be partly
                // updated at that point.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Error - {nameof(OnPanelsChanged)} {ex.AllDetails()}");
            }
            finally
            {
                // The exit entry is written only when licensed, which matches the entry log that
                // follows the license check.
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(OnPanelsChanged)}()", () => ot);
                }
            }
        }

        /// <summary>
        /// Unlike the Explode swap, the native Bind Link button is physically removed from the
        /// panel source when the replacement is shown, and reinserted when it is not. The Contains
        /// checks prevent a double removal or a duplicate insertion. Visibility flags are set as
        /// well, and bindLinkPanel must already be assigned before this is called.
        /// </summary>
        private void SetVisibilityOfBindLinkButton(bool showGuardianButton, Autodesk.Windows.RibbonItem revitButton)
        {
            if (showGuardianButton)
            {
                if (revitButton != null && bindLinkPanel.Source.Items.Contains(revitButton))
                {
                    bindLinkPanel.Source.Items.Remove(revitButton);
                }
            }
            else
            {
                if (revitButton != null && !bindLinkPanel.Source.Items.Contains(revitButton))
                {
                    // Reinserted at index 0, the same slot the replacement was given at creation,
                    // so the item inserted last ends up first.
                    bindLinkPanel.Source.Items.Insert(0, revitButton);
                }
            }

            SetButtonVisibility(this.bindLinkButton_Revit, !showGuardianButton);
            SetButtonVisibility(this.bindLinkButton_Guardian, showGuardianButton);
        }

        /// <summary>
        /// Scans the given items for the first RvtRibbonPanel whose Source id equals panelId. It
        /// returns null for a null list, for no match, or for panels without a Source.
        /// </summary>
        private static RvtRibbonPanel FindPanel(System.Collections.Specialized.NotifyCollectionChangedEventArgs e, string panelId, System.Collections.IList items)
        {
            RvtRibbonPanel panel = null;
            if (items == null)
            {
                return null;
            }

            foreach (var item in items ?? Array.Empty<object>())
            {
                if (item is RvtRibbonPanel)
                {
                    var ribbonPanel = item as RvtRibbonPanel;
                    if (ribbonPanel.Source?.Id == panelId)
                    {
                        panel = ribbonPanel;
                        break;
                    }
                }
            }

            return panel;
        }
        #endregion Panel events

        /// <summary>
        /// Null items are ignored, so callers can pass buttons that were never found or created.
        /// </summary>
        private void SetButtonVisibility(Autodesk.Windows.RibbonItem button, bool visibile)
        {
            if (button != null)
            {
                button.IsVisible = visibile;
            }
        }

        /// <summary>
        /// Builds a large, vertical, non-resizing split button whose tooltip title and text both
        /// use the name. The tooltip here is non-progressive with help disabled. Icons come from
        /// resources named image + "32.png" and image + "16.png"; for example,
        /// "link_partially_explode" loads link_partially_explode32.png and
        /// link_partially_explode16.png.
        /// </summary>
        private Autodesk.Windows.RibbonSplitButton CreateSplitButton(string image, string name, string id, string tooltipText, string descriptionText, string helpTopic)
        {
            var splitButton = new Autodesk.Windows.RibbonSplitButton
            {
                Name = name,
                Text = name,
                AllowInStatusBar = false,
                AllowInToolBar = false,
                IsEnabled = true,
                IsToolTipEnabled = true,
                IsVisible = true,
                ShowImage = true,
                ShowText = true,
                ShowToolTipOnDisabled = true,
                Id = id,
                Size = Autodesk.Windows.RibbonItemSize.Large,
                ResizeStyle = Autodesk.Windows.RibbonItemResizeStyles.NoResizeInPanel,
                IsSplit = true,
                Orientation = System.Windows.Controls.Orientation.Vertical,
            };
            var tooltip = new Autodesk.Windows.RibbonToolTip
            {
                // Tooltip
                Title = name,
                Content = tooltipText,
                HelpTopic = helpTopic,
                // Extended Tooltip (pressing F1 after the ribbon-button tooltip is up).
                ExpandedContent = descriptionText,
                IsProgressive = false,
                IsHelpEnabled = false,
            };
            splitButton.ToolTip = tooltip;
            System.Windows.Media.Imaging.BitmapSource largeImage = null, image16 = null;
            // Each icon loads in its own try, so a missing large icon does not stop the small one.
            // A failed load leaves that image unset instead of aborting creation.
            try { largeImage = Soap.Utils.BitmapSourceUtils.CreateFromResource(image + "32.png"); } catch { }
            try { image16 = Soap.Utils.BitmapSourceUtils.CreateFromResource(image + "16.png"); } catch { }
            if (largeImage != null)
            {
                splitButton.LargeImage = largeImage;
            }
            if (image16 != null)
            {
                splitButton.Image = image16;
            }
            // Every new split button starts with a dummy command handler instead of a Revit
            // command.
            splitButton.CommandHandler = new Revit.Commands.GuardianDummyCommand();
            return splitButton;
        }

        /// <summary>
        /// Same construction as CreateSplitButton, but the button is checkable and its tooltip is
        /// progressive with F1 help enabled. Icons load the same way: image + "32.png" and image +
        /// "16.png", with failures swallowed per icon.
        /// </summary>
        private Autodesk.Windows.RibbonButton CreateButton(string image, string name, string id, string tooltipText, string descriptionText, string helpTopic)
        {
            var button = new Autodesk.Windows.RibbonButton
            {
                Name = name,
                Text = name,
                AllowInStatusBar = false,
                AllowInToolBar = false,
                IsEnabled = true,
                IsToolTipEnabled = true,
                IsVisible = true,
                ShowImage = true,
                ShowText = true,
                ShowToolTipOnDisabled = true,
                Id = id,
                Size = Autodesk.Windows.RibbonItemSize.Large,
                ResizeStyle = Autodesk.Windows.RibbonItemResizeStyles.NoResizeInPanel,
                IsCheckable = true,
                Orientation = System.Windows.Controls.Orientation.Vertical,
            };
            var tooltip = new Autodesk.Windows.RibbonToolTip
            {
                // Tooltip
                Title = name,
                Content = tooltipText,
                // Extended Tooltip (pressing F1 after the ribbon-button tooltip is up).
                ExpandedContent = descriptionText,
                HelpTopic = helpTopic,
                IsProgressive = true,
                IsHelpEnabled = true, // This will show F1 help on the ribbon-button's tooltip as a gray text
            };
            button.ToolTip = tooltip;
            System.Windows.Media.Imaging.BitmapSource largeImage = null, image16 = null;
            // Kept as two separate tries so either icon can be missing on its own; the button is
            // still returned without it.
            try { largeImage = Soap.Utils.BitmapSourceUtils.CreateFromResource(image + "32.png"); } catch { }
            try { image16 = Soap.Utils.BitmapSourceUtils.CreateFromResource(image + "16.png"); } catch { }
            if (largeImage != null)
            {
                button.LargeImage = largeImage;
            }
            if (image16 != null)
            {
                button.Image = image16;
            }
            // As with the split button, clicking runs a dummy command handler.
            button.CommandHandler = new Revit.Commands.GuardianDummyCommand();
            return button;
        }
}
