/*
 * Tears down, rebuilds and consults the command bindings that intercept Revit commands such as
 * pin, unpin, delete, sync and the CAD export formats, driven by each project's user interaction
 * settings. Each Reset method checks for a non-null document and an authorized licence; if the
 * check fails, it unregisters the bindings. If it passes, it resolves the project cookie, caches
 * the project info in LastProjectInfoUsedForCommandBinding, unregisters the old bindings, reads
 * the applicable settings and creates fresh CommandBindingIntervention instances. The binding
 * fields are state shared across the partial class, and UnRegisterExistingCommands tears them down
 * together. QualifiesForIntervention filters copy-type commands by what is selected, while the
 * Process methods show WPF dialogs and return a bool to their caller.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.CompanySettings;
using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.ProtectedPins;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        #region unregister

        /// <summary>
        /// Each binding is reached through the null-conditional operator, so a binding that was
        /// never created is skipped. The fields keep their references after unregistering; only the
        /// Reset methods below set them to null.
        /// </summary>
        internal void UnRegisterExistingCommands()
        {
            CommandBinding_Pin?.Unregister();
            CommandBinding_Unpin?.Unregister();
            CommandBinding_Move?.Unregister();
            CommandBinding_MirrorDrawAxis?.Unregister();
            CommandBinding_MirrorPickAxis?.Unregister();
            CommandBinding_HideElementsInView?.Unregister();
            CommandBinding_CreateGroupRestrictedElement?.Unregister();
            CommandBinding_CopyInPlaceFamily?.Unregister();
            CommandBinding_CopyToClipboardInPlaceFamily?.Unregister();
            CommandBinding_ArrayInPlaceFamily?.Unregister();
            CommandBinding_Duplicate?.Unregister();
            CommandBinding_Rename?.Unregister();
            CommandBinding_Delete?.Unregister();
            CommandBinding_ProjectBrowserDelete?.Unregister();
            CommandBinding_ScheduleRowDelete?.Unregister();
            CommandBinding_FullExplode_ContextMenu?.Unregister();
            CommandBinding_PartialExplode_ContextMenu?.Unregister();
            UnregisterSyncCommandBindings();

            // The master dictionary holds bindings keyed by postable command name, and the null
            // check guards the case where it was never built.
            if (CommandBinding_MasterPostableCommands != null)
            {
                foreach (string commandCode in CommandBinding_MasterPostableCommands.Keys)
                {
                    CommandBinding_MasterPostableCommands[commandCode]?.Unregister();
                    // The four per-format export bindings are created only alongside the
                    // ExportCADFormat master entry, by RegiterRemainingExportCADFormatCommands. So
                    // they are unregistered only when that key is present.
                    if (commandCode == Autodesk.Revit.UI.PostableCommand.ExportCADFormat.ToString())
                    {
                        CommandBinding_ExportCADFormatDXF?.Unregister();
                        CommandBinding_ExportCADFormatDGN?.Unregister();
                        CommandBinding_ExportCADFormatACIS?.Unregister();
                        CommandBinding_ExportCADFormatSTL?.Unregister();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Copies the user-facing and policy fields of the ExportCADFormat settings into one new
        /// settings object, then registers a binding for each of the DXF, DGN, ACIS and STL export
        /// commands. This way each format gets the same message, mode and validators as the parent
        /// export command.
        /// </summary>
        private void RegiterRemainingExportCADFormatCommands(PostableCommandSettings command)
        {
            PostableCommandSettings commandToRegister = new PostableCommandSettings();
            commandToRegister.CommandName = command.CommandName;
            commandToRegister.AllowTemporarily = command.AllowTemporarily;
            commandToRegister.CommandInterventionMessage = command.CommandInterventionMessage;
            commandToRegister.IsDeleted = command.IsDeleted;
            commandToRegister.Message = command.Message;
            commandToRegister.MessageRtf = command.MessageRtf;
            commandToRegister.Mode = command.Mode;
            commandToRegister.ModeType = command.ModeType;
            commandToRegister.ReqComment = command.ReqComment;
            commandToRegister.SendEmail = command.SendEmail;
            commandToRegister.AdditionalDataProvider = command.AdditionalDataProvider;
            commandToRegister.CompletionValidator = command.CompletionValidator;

            // The same commandToRegister instance is reused for all four formats. Only CommandCode
            // and PostableCommandEnumValue are overwritten before each binding is constructed.
            commandToRegister.CommandCode = PostableCommand.ExportCADFormatDXF.ToString();
            commandToRegister.PostableCommandEnumValue = (int)PostableCommand.ExportCADFormatDXF;
            CommandBinding_ExportCADFormatDXF = new GuardianCommandIntervention.CommandBindingIntervention(App, PostableCommand.ExportCADFormatDXF, null, commandToRegister);
            CommandBinding_ExportCADFormatDXF?.Register();

            commandToRegister.CommandCode = PostableCommand.ExportCADFormatDGN.ToString();
            commandToRegister.PostableCommandEnumValue = (int)PostableCommand.ExportCADFormatDGN;
            CommandBinding_ExportCADFormatDGN = new GuardianCommandIntervention.CommandBindingIntervention(App, PostableCommand.ExportCADFormatDGN, null, commandToRegister);
            CommandBinding_ExportCADFormatDGN?.Register();

            commandToRegister.CommandCode = PostableCommand.ExportCADFormatACIS.ToString();
            commandToRegister.PostableCommandEnumValue = (int)PostableCommand.ExportCADFormatACIS;
            CommandBinding_ExportCADFormatACIS = new GuardianCommandIntervention.CommandBindingIntervention(App, PostableCommand.ExportCADFormatACIS, null, commandToRegister);
            CommandBinding_ExportCADFormatACIS?.Register();

            commandToRegister.CommandCode = PostableCommand.ExportCADFormatSTL.ToString();
            commandToRegister.PostableCommandEnumValue = (int)PostableCommand.ExportCADFormatSTL;
            CommandBinding_ExportCADFormatSTL = new GuardianCommandIntervention.CommandBindingIntervention(App, PostableCommand.ExportCADFormatSTL, null, commandToRegister);
            CommandBinding_ExportCADFormatSTL?.Register();
        }


        /// <summary>
        /// Each flag selects one delete entry point to rebuild: the postable Delete command, the
        /// project browser delete, or the schedule row delete. Each selected entry point gets its
        /// own new InterventionSettings with IsEnabled set to true and is registered with
        /// RegisterWithBeforeExecute.
        /// </summary>
        private void SetCommandBindingForDeleteWithDependents(UserInteractionSettings applicableUserInteractionSettings, bool resetPostableDelete = true, bool resetProjectBrowserDelete = true, bool resetScheduleRow = true)
        {
            InterventionSettings emptyInterventionSettings;
            if (resetPostableDelete)
            {
                emptyInterventionSettings = new InterventionSettings();
                emptyInterventionSettings.IsEnabled = true;
                CommandBinding_Delete = new CommandBindingIntervention(App, PostableCommand.Delete, null, emptyInterventionSettings);
                CommandBinding_Delete?.RegisterWithBeforeExecute();
            }

            if (resetProjectBrowserDelete)
            {
                emptyInterventionSettings = new InterventionSettings();
                emptyInterventionSettings.IsEnabled = true;
                CommandBinding_ProjectBrowserDelete = new CommandBindingIntervention(App, PRJBROWSER_DELETE_ID, emptyInterventionSettings);
                CommandBinding_ProjectBrowserDelete?.RegisterWithBeforeExecute();
            }

            if (resetScheduleRow)
            {
                emptyInterventionSettings = new InterventionSettings();
                emptyInterventionSettings.IsEnabled = true;
                CommandBinding_ScheduleRowDelete = new CommandBindingIntervention(App, SCHEDULE_DELETE_ROW_ID, emptyInterventionSettings);
                CommandBinding_ScheduleRowDelete?.RegisterWithBeforeExecute();
            }

            // The null-conditional operator with a false fallback makes a missing settings object
            // behave like warning tracking turned off.
            if (applicableUserInteractionSettings?.EnableWarningTracking ?? false)
            {
                // The warning binding is created only when no entry in
                // CommandsRegisteredForBeforeExecuted already carries the Warning command id.
                // Repeated resets therefore do not register a second warning binding.
                if (!CommandsRegisteredForBeforeExecuted.Any(x => x.Id == (int)PostableCommand.Warning))
                {
                    // Email sending is switched off explicitly for the warning pseudo-command.
                    PostableCommandSettings warningPostableCommand = new PostableCommandSettings { CommandCode = PostableCommand.Warning.ToString(), CommandName = "Warning", PostableCommandEnumValue = (int)PostableCommand.Warning, SendEmail = false };
                    CommandBinding_WarningDialog = new CommandBindingIntervention(App, PostableCommand.Warning, string.Empty, warningPostableCommand, false);
                    CommandBinding_WarningDialog.RegisterWithBeforeExecute();
                }
            }
        }

        public void ResetSyncCommandsBinding(Autodesk.Revit.DB.Document document)
        {
            // All three conditions must hold, otherwise both sync bindings are unregistered and
            // dropped.
            if (GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive && document != null && SoapApplication.LicenseInfo_IsAuthorized)
            {
                // The document cookie is the key for both the session cache lookup and the
                // settings lookup that follow.
                string projectIdString = MappingHelper.GetSoapDocumentCookie(document);
                Soap.Models.ProjectInfo projectInfo = SessionLightCache.Instance.GetProjectInfo(projectIdString, true, "ResetSyncCommandsBinding");
                // The resolved project info is recorded before any binding changes, so the last
                // project used for binding is tracked even when sync management turns out to be
                // disabled.
                LastProjectInfoUsedForCommandBinding = projectInfo;

                // Both existing sync bindings are unregistered first, so every path below starts
                // from a state with no sync binding registered.
                CommandBinding_SyncProject?.Unregister();
                CommandBinding_SyncProject_Shortcut?.Unregister();

                UserInteractionSettings applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectIdString);

                // SyncManagementEnabled can only be true when applicableUserInteractionSettings is
                // non-null, because the null-conditional operator with a false fallback maps a
                // null settings object to false.
                bool SyncManagementEnabled = applicableUserInteractionSettings?.EnableSyncManagement ?? false;

                // let's check whether it's already registered for LinkConversionDialog
                bool checkLinkConversionDialog = CommandBinding_MasterPostableCommands?.ContainsKey(PostableCommand.LinkConversionDialog.ToString()) ?? false;
                // When the master dictionary already owns a binding for LinkConversionDialog, that
                // binding is re-registered with the current sync flag instead of being created
                // again.
                if (checkLinkConversionDialog)
                {
                    CommandBinding_MasterPostableCommands[PostableCommand.LinkConversionDialog.ToString()].RegisterWithBeforeExecute(SyncManagementEnabled);
                }
                // let's check whether it's already registered for NewEditWorksetDialog
                bool checkNewEditWorksetDialog = CommandBinding_MasterPostableCommands?.ContainsKey(PostableCommand.NewEditWorksetDialog.ToString()) ?? false;
                if (checkNewEditWorksetDialog)
                {
                    CommandBinding_MasterPostableCommands[PostableCommand.NewEditWorksetDialog.ToString()].RegisterWithBeforeExecute(SyncManagementEnabled);
                }

                if (SyncManagementEnabled)
                {
                    // This dereference relies on the earlier rule: reaching this branch means
                    // applicableUserInteractionSettings is not null.
                    int? protectionMode = applicableUserInteractionSettings.SyncManagementSettings.ProtectionMode;
                    // The last two arguments are true only for dialogs the master dictionary does
                    // not already hold. For example, if LinkConversionDialog is a key but
                    // NewEditWorksetDialog is not, false and true are passed.
                    SetSyncCommandBindings(applicableUserInteractionSettings, protectionMode, document, !checkLinkConversionDialog, !checkNewEditWorksetDialog);
                }
                else
                {
                    // With sync management off, the already unregistered bindings are dropped so
                    // later null checks see them as absent.
                    CommandBinding_SyncProject = null;
                    CommandBinding_SyncProject_Shortcut = null;
                }
            }
            else{
                CommandBinding_SyncProject?.Unregister();
                CommandBinding_SyncProject_Shortcut?.Unregister();
                CommandBinding_SyncProject = null;
                CommandBinding_SyncProject_Shortcut = null;
            }
        }

        /// <summary>
        /// The Pin binding depends on PromptUserForUnpin, while the Unpin binding is rebuilt on
        /// every authorized call with a non-null document, whatever the settings say.
        /// </summary>
        public void ResetPinUnpinCommandBinding(Autodesk.Revit.DB.Document document)
        {
            if (document != null && SoapApplication.LicenseInfo_IsAuthorized)
            {
                string projectIdString = MappingHelper.GetSoapDocumentCookie(document);
                Soap.Models.ProjectInfo projectInfo = SessionLightCache.Instance.GetProjectInfo(projectIdString, true, "ResetPinUnpinCommandBinding");
                LastProjectInfoUsedForCommandBinding = projectInfo;

                CommandBinding_Pin?.Unregister();
                CommandBinding_Unpin?.Unregister();

                UserInteractionSettings applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectIdString);

                // A null settings object or a false PromptUserForUnpin leaves CommandBinding_Pin
                // null, so the Register call below becomes a no-op.
                if (applicableUserInteractionSettings?.PromptUserForUnpin ?? false)
                {
                    InterventionSettings pinInterventionSettings = new InterventionSettings();
                    pinInterventionSettings.IsEnabled = true;
                    CommandBinding_Pin = new CommandBindingIntervention(App, PostableCommand.Pin, null, pinInterventionSettings);
                }
                else
                {
                    CommandBinding_Pin = null;
                }
                CommandBinding_Pin?.Register();

                InterventionSettings unPinInterventionSettings = new InterventionSettings();
                unPinInterventionSettings.IsEnabled = true;

                // The Unpin settings carry a localized command name and the Unpin enum value. The
                // completion validator is created from this same settings object after it is
                // built, because the factory takes the settings as its input.
                PostableCommandSettings unpinPostableCommand = new PostableCommandSettings
                {
                    CommandCode = PostableCommand.Unpin.ToString(),
                    CommandName = Soap.Properties.Resources.GuardianInterventionView_CommandName_Unpin,
                    PostableCommandEnumValue = (int)PostableCommand.Unpin
                };
                unpinPostableCommand.CompletionValidator = CommandCompletionValidator.Create(unpinPostableCommand);

                // This overload receives both the postable command settings and a separate enabled
                // InterventionSettings.
                CommandBinding_Unpin = new CommandBindingIntervention(App, PostableCommand.Unpin, string.Empty, unpinPostableCommand, unPinInterventionSettings);
                CommandBinding_Unpin?.Register();
            }
            else
            {
                // On the unauthorized or no-document path, the bindings are unregistered but the
                // fields keep their instances.
                CommandBinding_Pin?.Unregister();
                CommandBinding_Unpin?.Unregister();
            }
        }

        /// <summary>
        /// Acts only when no Delete binding exists, passing true to ReviseDeleteCommandBinding.
        /// </summary>
        public void CheckAndRegisterDeleteCommandBinding()
        {
            if (CommandBinding_Delete == null)
            {
                ReviseDeleteCommandBinding(true);
            }
        }

        /// <summary>
        /// The counterpart of the method above: it acts only when a Delete binding exists, passing
        /// false.
        /// </summary>
        public void CheckAndUnRegisterDeleteCommandBinding()
        {
            if (CommandBinding_Delete != null)
            {
                ReviseDeleteCommandBinding(false);
            }
        }

        /// <summary>
        /// registerCommands set to false still unregisters the chosen bindings and nulls them,
        /// without building new ones. The three reset flags limit every step to the matching delete
        /// entry points.
        /// </summary>
        public void ResetDeleteCommandBinding(Autodesk.Revit.DB.Document document, bool registerCommands = true, bool resetPostableDelete = true, bool resetProjectBrowserDelete = true, bool resetScheduleRow = true)
        {
            if (document != null && SoapApplication.LicenseInfo_IsAuthorized)
            {
                string projectIdString = MappingHelper.GetSoapDocumentCookie(document);
                Soap.Models.ProjectInfo projectInfo = SessionLightCache.Instance.GetProjectInfo(projectIdString, true, "ResetDeleteCommandBinding");
                LastProjectInfoUsedForCommandBinding = projectInfo;

                // Unregistering happens before the settings are read, so a binding selected by its
                // flag never stays registered twice after a rebuild.
                if (resetPostableDelete)
                {
                    CommandBinding_Delete?.Unregister();
                }

                if (resetProjectBrowserDelete)
                {
                    CommandBinding_ProjectBrowserDelete?.Unregister();
                }

                if (resetScheduleRow)
                {
                    CommandBinding_ScheduleRowDelete?.Unregister();
                }

                UserInteractionSettings applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectIdString);

                // Rebuilding requires both PromptUserForDeleteWithDependents and registerCommands.
                // For example, a settings object with the prompt enabled but registerCommands set
                // to false goes to the else branch and clears the fields.
                if ((applicableUserInteractionSettings?.PromptUserForDeleteWithDependents ?? false) && registerCommands)
                {
                    SetCommandBindingForDeleteWithDependents(applicableUserInteractionSettings, resetPostableDelete, resetProjectBrowserDelete, resetScheduleRow);
                }
                else
                {
                    // Only the fields whose reset flag is set are cleared. Bindings the caller
                    // excluded keep their current instance and registration.
                    if (resetPostableDelete)
                    {
                        CommandBinding_Delete = null;
                    }
                    if (resetProjectBrowserDelete)
                    {
                        CommandBinding_ProjectBrowserDelete = null;
                    }
                    if (resetScheduleRow)
                    {
                        CommandBinding_ScheduleRowDelete = null;
                    }
                }
            }
            else
            {
                // Without a document or licence, the selected bindings are only unregistered; the
                // fields are not set to null.
                if (resetPostableDelete)
                {
                    CommandBinding_Delete?.Unregister();
                }

                if (resetProjectBrowserDelete)
                {
                    CommandBinding_ProjectBrowserDelete?.Unregister();
                }

                if (resetScheduleRow)
                {
                    CommandBinding_ScheduleRowDelete?.Unregister();
                }
            }
        }


        /// <summary>
        /// Builds an HTML-style list with one "- name&lt;br&gt;" entry per loaded application. For
        /// example, two entries A and B give "- A&lt;br&gt;- B&lt;br&gt;". Trim removes only
        /// whitespace, so the trailing &lt;br&gt; remains. A null App or LoadedApplications yields
        /// an empty string.
        /// </summary>
        public string GetOtherRevitAddinsInstalled()
        {
            string otherRevitAddinsInstalled = string.Empty;
            if (App != null && App.LoadedApplications != null)
            {
                foreach (object item in App.LoadedApplications)
                {
                    otherRevitAddinsInstalled += "- " + item.ToString() + "<br>";
                }
                otherRevitAddinsInstalled = otherRevitAddinsInstalled.Trim();
            }

            return otherRevitAddinsInstalled;
        }

        public bool ProcessPinCommand(Document document, IEnumerable<Autodesk.Revit.DB.Element> selectedElements)
        {
            return ShowGuardianElementPinProtection(document, selectedElements);
        }

        /// <summary>
        /// Returns true without any dialog when messages and prompts are paused. An empty selection
        /// returns false. A Cancel result, or any result other than Yes or No, also returns false.
        /// </summary>
        private bool ShowGuardianElementPinProtection(Document document, IEnumerable<Autodesk.Revit.DB.Element> selectedElementsInDocument)
        {
            if (!GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
            {
                return true;
            }

            bool interveneCommand = false;
            // Count() enumerates the whole sequence. If the sequence is lazy, the element lookups
            // run again here and in each later Any call.
            if (selectedElementsInDocument.Count() > 0)
            {
                GuardianElementPinProtectionView generalView = new GuardianElementPinProtectionView();
                GuardianElementPinProtectionViewModel viewModel = new GuardianElementPinProtectionViewModel(document, selectedElementsInDocument);
                generalView.DataContext = viewModel;
                // The view model holds its window, which lets the dialog close itself and leave
                // its choice in viewModel.Result.
                viewModel.AssociatedWindow = generalView;

                generalView.ShowDialog();

                TaskDialogResult userDialogResult = viewModel.Result;

                // No means pin protection is declined: stored protection is cleared for project
                // admins. Then views, schedules, family types and group types are handled
                // separately from ordinary elements.
                if (userDialogResult == TaskDialogResult.No)
                {
                    string projectIdString = MappingHelper.GetSoapDocumentCookie(document);

                    // Only a project admin removes the stored protected-pin data. Non-admins skip
                    // this transaction and still reach the type check below.
                    if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectIdString))
                    {
                        //we need to remove previous protection, since admin chose Not to prevent pin
                        using (Transaction transaction = new Transaction(document))
                        {
                            transaction.Start(Soap.Properties.Resources.Guardian_Transaction_PinProtection);
                            foreach (var item in selectedElementsInDocument)
                            {
                                PinExtensibleStorageHelper.ClearProtectedPinInfoFromDocument(document, item);
                            }
                            transaction.Commit();
                        }
                    }

                    // Views, schedules, family symbols and group types are pinned here directly by
                    // setting Pinned inside a transaction, and false is returned. A selection of
                    // only ordinary elements instead returns true.
                    if (selectedElementsInDocument != null && selectedElementsInDocument.Any(x => x is View || x is ViewSchedule || x is FamilySymbol || x is GroupType))
                    {
                        using (Transaction transaction = new Transaction(document))
                        {
                            transaction.Start(Soap.Properties.Resources.Guardian_Transaction_PinProtection);
                            if (selectedElementsInDocument != null)
                            {
                                foreach (var item in selectedElementsInDocument)
                                {
                                    if (item is View || item is ViewSchedule || item is FamilySymbol || item is GroupType)
                                    {
                                        item.Pinned = true;
                                    }
                                }
                            }
                            transaction.Commit();
                        }
                        return false;
                    }
                    else
                    {
                        interveneCommand = true;
                    }
                }
                else if (userDialogResult == TaskDialogResult.Yes)
                {
                    // Yes stores the admin's unpin preferences on the selected elements. Then it
                    // applies the same type split as the No branch: false if any view or type-like
                    // element is selected, true otherwise.
                    PinExtensibleStorageHelper.SetProtectedPinInfoForDocument(document, viewModel.AdminPreferencesForUnpin, selectedElementsInDocument);
                    if (selectedElementsInDocument != null && selectedElementsInDocument.Any(x => x is View || x is ViewSchedule || x is FamilySymbol || x is GroupType))
                    {
                        return false;
                    }
                    else
                    {
                        interveneCommand = true;
                    }
                }
                else if (userDialogResult == TaskDialogResult.Cancel)
                {
                    interveneCommand = false;
                }
            }

            return interveneCommand;
        }

        /// <summary>
        /// The condition reduces to "not an admin, or EnableUserExperienceForAdmins is set": either
        /// case shows the dialog. Admins with the flag off get true straight away and see no
        /// prompt.
        /// </summary>
        public bool ProcessCopyInPlaceFamilyCommand(Autodesk.Revit.DB.Document document, PostableCommand postableCommand, PostableCommandSettings masterPostableCommandSettings, List<string> restrictedCommands)
        {
            bool interveneCommand = false;

            string projectIdString = MappingHelper.GetSoapDocumentCookie(document);

            if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectIdString) || (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectIdString) && EnableUserExperienceForAdmins))
            {
                interveneCommand = ShowGuardianInterventionForCopyInplaceCommands(document, postableCommand, masterPostableCommandSettings, restrictedCommands);
            }
            else
            {
                interveneCommand = true;
            }

            return interveneCommand;
        }

        /// <summary>
        /// Only Array, Copy and CopyToClipboard are filtered by selection. Every other command code
        /// returns true. For those three, the result starts false and turns true as soon as any
        /// listed element kind is selected.
        /// </summary>
        public bool QualifiesForIntervention(string commandCode, Autodesk.Revit.DB.Document document)
        {
            bool qualifyForIntervention = true;
            Autodesk.Revit.UI.UIDocument uidoc = new Autodesk.Revit.UI.UIDocument(document);

            if (commandCode == PostableCommand.Array.ToString() || commandCode == PostableCommand.Copy.ToString() || commandCode == PostableCommand.CopyToClipboard.ToString())
            {
                qualifyForIntervention = false;
                // The Select is deferred, so each Any below re-evaluates it and calls GetElement
                // again for every selected id. GetElement may return null, and a type test on null
                // is simply false.
                IEnumerable<Autodesk.Revit.DB.Element> selectedElementsInDocument = uidoc.Selection.GetElementIds().ToList().Select(x => document.GetElement(x));

                if (selectedElementsInDocument.Any(x => x is RevitLinkType || x is RoomTag || x is FamilyType))
                {
                    qualifyForIntervention = true;
                }

                // The check here and the linked check below together make any ImportInstance
                // qualify, whether linked or not.
                if (selectedElementsInDocument.Any(x => x is ImportInstance && ((x as ImportInstance).IsLinked == false)))
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is ImportInstance && (x as ImportInstance).IsLinked == true))
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is Grid))
                {
                    qualifyForIntervention = true;
                }

                // Looks up each element's type and tests whether its family is in-place. A missing
                // type, family or flag counts as false through GetValueOrDefault.
                if (selectedElementsInDocument.Any(x => x != null && ((document.GetElement(x.GetTypeId()) as FamilySymbol)?.Family?.IsInPlace).GetValueOrDefault()))
                {
                    qualifyForIntervention = true;
                }
                else
                {
                    // Runs only when no directly selected element is an in-place family instance.
                    // It catches in-place family instances nested inside selected groups.
                    List<Autodesk.Revit.DB.FamilyInstance> inPlaceFamiliesInGroups = CheckAndGetInPlaceFamiliesInGroups(document, uidoc);
                    if (inPlaceFamiliesInGroups?.Any() ?? false)
                    {
                        qualifyForIntervention = true;
                    }
                }

                // Goes through the selection again as family instances and qualifies any in-place
                // family whose category is not the built-in Mass category. The chain of
                // null-conditional operators with a false fallback turns a missing selection into
                // false.
                if (uidoc?.Selection?.GetElementIds()?.Select(x => document.GetElement(x) as Autodesk.Revit.DB.FamilyInstance)?.WhereNN()?.Where(x => x.Symbol?.Family != null)?.Any(x => x.Symbol.Family.IsInPlace && x.Symbol != null && x.Symbol.Family != null && x.Symbol.Family.FamilyCategory != null && x.Symbol.Family.FamilyCategory.Id != null && x.Symbol.Family.FamilyCategory.Id.GetIdValue() != (long)BuiltInCategory.OST_Mass) ?? false)
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is Level))
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is RevitLinkInstance))
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is Room))
                {
                    qualifyForIntervention = true;
                }

                if (selectedElementsInDocument.Any(x => x is CeilingAndFloor))
                {
                    qualifyForIntervention = true;
                }

                // Rooms and other spatial elements qualify through this broader check as well as
                // the Room check above. For example, a Copy of one Grid plus ordinary walls
                // returns true, while walls alone return false unless a group holds an in-place
                // family.
                if (selectedElementsInDocument.Any(x => x is SpatialElement))
                {
                    qualifyForIntervention = true;
                }
            }

            return qualifyForIntervention;
        }

        /// <summary>
        /// Returns the WPF dialog result, with a null result counted as false. The settings object
        /// passed in may be changed as a side effect.
        /// </summary>
        private bool ShowGuardianInterventionForCopyInplaceCommands(Document document, PostableCommand postableCommand, PostableCommandSettings masterPostableCommandSettings, List<string> restrictedCommands)
        {
            bool interveneCommand = false;

            // Fills the %elements% placeholder with the restricted names sorted alphabetically and
            // joined by commas. For example, ["Level", "Grid"] becomes "Grid, Level". A null
            // intervention message leaves the text null.
            string commandsRestrictedText = masterPostableCommandSettings.CommandInterventionMessage?.Replace("%elements%", string.Join(", ", restrictedCommands?.OrderBy(x => x)?.ToList()));

            GuardianInterventionView generalView = new GuardianInterventionView();
            GuardianInterventionViewModel viewModel = GuardianInterventionViewModel.CreateForMasterPostableCommand(document, masterPostableCommandSettings, postableCommand, null, null, null, null, false, commandsRestrictedText);
            generalView.DataContext = viewModel;
            viewModel.AssociatedWindow = generalView;
            bool? userDialogResult = generalView.ShowDialog();
            // Rich-text admin messages entered in the dialog are written back onto the passed
            // settings, but only when that settings object has no RTF message yet. An existing
            // message is never overwritten.
            if (string.IsNullOrWhiteSpace(masterPostableCommandSettings.MessageRtf) && !string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
            {
                masterPostableCommandSettings.MessageRtf = viewModel.AdminMessageRtf;
            }

            interveneCommand = userDialogResult ?? false;

            return interveneCommand;
        }
    }
}
