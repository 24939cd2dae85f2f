/*
 * Installs Revit command bindings that step in when a user runs selected commands, driven by the
 * user interaction settings that apply to the document's project. SetupCommandBinding is the entry
 * point: after the license and project checks it either only revises the current bindings or
 * unregisters them and builds a fresh CommandBindingIntervention for each active postable command
 * setting, plus bindings for separate features such as explode, mirror, hide, copy, group, pin,
 * unpin, duplicate, rename, delete and move. The sync bindings are built by SetSyncCommandBindings
 * and can later be registered or unregistered on their own through the public helpers, which do
 * nothing for a cloud model whose user is signed out. The binding fields and
 * LastProjectInfoUsedForCommandBinding of the partial class carry state between calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.DuplicateInterceptor;
using Soap.Mapping;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Properties;
using Autodesk.Revit.Exceptions;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Autodesk.Revit.UI.Events;
using System.IO;
using Color = System.Drawing.Color;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        /// <summary>
        /// Rebuilds the document's command bindings. Nothing happens when the document is null or
        /// the license is not authorized. Unless force is set, a call with the same project info as
        /// last time, outside edit mode and with no pending warning flag, only runs
        /// ReviseCommandBindingWithoutTran. For example, force false, EnteringIntoAnEditMode false,
        /// the same projectInfo and the flag false take that short path.
        /// </summary>
        public void SetupCommandBinding(Document document, bool force = false)
        {
            // These two flags record whether the sync commands were already bound from the
            // per-command settings; they are passed negated to SetSyncCommandBindings, so the sync
            // management bindings are registered only for the commands not already bound here.
            var hasSyncMgmtStreamlinedCommandsIntervention = false;
            var hasSyncMgmtLongCommandsIntervention = false;
            var generalSettings = SoapCommonUtils.GetCompanyLevelCustomInteractionSettings();
            // Set when CreateGroup is bound from the postable settings, so that the group
            // protection binding near the end is built but not registered a second time.
            var groupCommandIntervened = false;
            if (document != null && SoapApplication.LicenseInfo_IsAuthorized)
            {
                var soapId = MappingHelper.GetSoapDocumentCookie(document);
                var projectInfo = SessionLightCache.Instance.GetProjectInfo(soapId, true, "SetupCommandBinding");
                // A missing project info counts as inactive, and then no binding below is built.
                var isActive = projectInfo?.IsActive ?? false;

                // Any one of force, entering an edit mode, a changed project info or the warning
                // flag leads to the full rebuild below.
                if (!force && !EnteringIntoAnEditMode && projectInfo == LastProjectInfoUsedForCommandBinding && !SoapApplication.RequireReviseDeleteBinding_DueToWarning)
                {
                    Instance.ReviseCommandBindingWithoutTran(document);
                    return;
                }

                // Stored before the rebuild so that the next call for the same project info can
                // take the short path above.
                LastProjectInfoUsedForCommandBinding = projectInfo;

                if (SoapApplication.RequireReviseDeleteBinding_DueToWarning)
                {
                    // Cleared here so a single warning triggers only one full rebuild; pending
                    // revisions are dropped because every binding is rebuilt below.
                    SoapApplication.RequireReviseDeleteBinding_DueToWarning = false;

                    if (Instance.BindingToBeRevised.Any())
                    {
                        Instance.BindingToBeRevised.Clear();
                    }
                }

                // Null general settings leave admins without interventions, because the comparison
                // with true is then false.
                EnableUserExperienceForAdmins = generalSettings?.EnableMonitorAllCommandsForAdmin == true;

                UnRegisterExistingCommands();
                // When the lookup returns null, the list stays null and the filter below keeps
                // every command.
                _dontShowAfterCommands = UserInteractionSettings.GetDontShowAfterPostableCommands()?.Select(x => x.CommandCode).ToList();
                var applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(soapId);

                // All bindings below need an active project and applicable settings; without them
                // only the unregister step above has run.
                if (isActive && applicableUserInteractionSettings != null)
                {
                    // Codes in SpecialCaseCommandCodes are filtered out here; the explode and
                    // bind-link settings are looked up again further down from the unfiltered
                    // list.
                    var active = applicableUserInteractionSettings?.PostableCommandSettings?
                        .Where(x => !SpecialCaseCommandCodes.Contains(x.CommandCode)).ToList();
                    // The dictionary is set to null only when this filtered list is null or empty;
                    // if the don't-show list then removes every command, the dictionary is kept
                    // and nothing new is added.
                    if (active != null && active.Count > 0)
                    {
                        // Commands the user chose not to be shown again are left out. If that list
                        // is null, no command is left out.
                        var activeSettings = active.Where(x => _dontShowAfterCommands?.Contains(x.CommandCode) != true)
                            .ToList();

                        // Non-admins always get interventions; admins only when
                        // EnableUserExperienceForAdmins is set. An admin with the flag false skips
                        // this whole block.
                        if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) ||
                            (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) &&
                             EnableUserExperienceForAdmins)) //Check to not intervene for admins
                        {
                            // Created once and kept across calls; each command code maps to one
                            // binding and a new entry replaces the old one under the same key.
                            CommandBinding_MasterPostableCommands ??= new Dictionary<string, CommandBindingIntervention>();
                            foreach (var postableCommand in activeSettings)
                            {
                                // The validator and data provider are created only when missing,
                                // so a settings object reused by a later call keeps the ones it
                                // already has.
                                postableCommand.CompletionValidator ??=
                                    CommandCompletionValidator.Create(postableCommand);
                                postableCommand.AdditionalDataProvider ??=
                                    CommandAdditionalDataProvider.Create(postableCommand);

                                // A nonzero enum value builds the binding from the PostableCommand
                                // value; a zero value falls to the branch below, which builds it
                                // from the CommandCode string.
                                if (postableCommand.PostableCommandEnumValue != 0)
                                {
                                    // Adds the binding or replaces the one already stored under
                                    // this code, so each code ends up with exactly one entry.
                                    if (CommandBinding_MasterPostableCommands.ContainsKey(postableCommand.CommandCode))
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode] =
                                            new CommandBindingIntervention(
                                                App, (PostableCommand)postableCommand.PostableCommandEnumValue
                                                , settings: postableCommand);
                                    else
                                        CommandBinding_MasterPostableCommands.Add(postableCommand.CommandCode,
                                            new CommandBindingIntervention(
                                                App, (PostableCommand)postableCommand.PostableCommandEnumValue
                                                , settings: postableCommand));

                                    // The binding's registration style depends on the code: listed
                                    // codes use the before-execute hook, CreateGroup and the sync
                                    // commands take extra arguments, and the rest use a plain
                                    // Register.
                                    if (postableCommand.CommandCode == ((PostableCommand)57607).ToString() ||
                                        postableCommand.CommandCode == ((PostableCommand)35256).ToString())
                                    {
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                            .RegisterWithBeforeExecute();
                                    }
                                    else if (postableCommand.CommandCode == PostableCommand.CreateGroup.ToString())
                                    {
                                        // Group protection is passed to Register; with no flag set
                                        // it defaults to false.
                                        var applyToAdditionalMembers =
                                            applicableUserInteractionSettings?.EnableGroupProtection ?? false;
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                            .Register(applyToAdditionalMembers);
                                        groupCommandIntervened = true;
                                    }
                                    else if (postableCommand.CommandCode == PostableCommand.SynchronizeNow.ToString())
                                    {
                                        // The binding is always created, but the before-execute
                                        // registration is requested only when sync management is
                                        // enabled and the traffic control flag is active; the flag
                                        // below is set either way.
                                        var register =
                                            (applicableUserInteractionSettings?.EnableSyncManagement ?? false) &&
                                            GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive;
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                            .RegisterWithBeforeExecute(register);
                                        hasSyncMgmtLongCommandsIntervention = true;
                                    }
                                    else if (postableCommand.CommandCode ==
                                             PostableCommand.SynchronizeAndModifySettings.ToString())
                                    {
                                        // Same rule as for SynchronizeNow; setting this flag stops
                                        // SetSyncCommandBindings from registering its own
                                        // SYNC_COMMNAD_ID binding.
                                        var register =
                                            (applicableUserInteractionSettings?.EnableSyncManagement ?? false) &&
                                            GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive;
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                            .RegisterWithBeforeExecute(register);
                                        hasSyncMgmtStreamlinedCommandsIntervention = true;
                                    }
                                    else if (DoesCommandRequireSpecialHandling(postableCommand.CommandCode))
                                    {
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                            .RegisterWithBeforeExecute();
                                    }
                                    else
                                    {
                                        // Every other command with a nonzero enum value gets a
                                        // plain registration.
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode].Register();
                                    }

                                    // When the CAD export command is not among the active
                                    // settings, the CAD format bindings are cleared.
                                    if (string.Equals(postableCommand.CommandCode,
                                            ((PostableCommand)3342).ToString()))
                                    {
                                        //Only register these when ExportCAD is registerd.
                                        RegiterRemainingExportCADFormatCommands(postableCommand);
                                    }
                                    else if (!activeSettings.Any(x => x.PostableCommandEnumValue != 0 &&
                                                 string.Equals(x.CommandCode, ((PostableCommand)3342).ToString())))
                                    {
                                        // DXF, DGN, ACIS and STL are registerd along with ExportCAD
                                        // so when not registering Export CAD, reset the CAD format bindings.
                                        CommandBinding_ExportCADFormatDXF = null;
                                        CommandBinding_ExportCADFormatDGN = null;
                                        CommandBinding_ExportCADFormatACIS = null;
                                        CommandBinding_ExportCADFormatSTL = null;
                                    }

                                }
                                else if (postableCommand.PostableCommandEnumValue == 0)
                                {
                                    // With no enum value the binding is keyed and built from the
                                    // CommandCode text itself.
                                    if (CommandBinding_MasterPostableCommands.ContainsKey(postableCommand.CommandCode))
                                        CommandBinding_MasterPostableCommands[postableCommand.CommandCode] =
                                            new CommandBindingIntervention(
                                                App, postableCommand.CommandCode,
                                                settings: postableCommand);
                                    else
                                        CommandBinding_MasterPostableCommands.Add(postableCommand.CommandCode,
                                            new CommandBindingIntervention(
                                                App, postableCommand.CommandCode,
                                                settings: postableCommand));

                                    // Bindings built from a command code string are always
                                    // registered with the before-execute hook.
                                    CommandBinding_MasterPostableCommands[postableCommand.CommandCode]
                                        .RegisterWithBeforeExecute();
                                }

                                // For this one code a second binding is added under
                                // WALLOPENIG_MODIFY_ID, reusing the message, mode and email
                                // settings and the same validator and data provider objects as the
                                // original setting.
                                if (string.Equals(postableCommand.CommandCode,
                                        ((PostableCommand)35256).ToString()))
                                {
                                    var postableCommandSetting = new PostableCommandSettings
                                    {
                                        CommandCode = WALLOPENIG_MODIFY_ID,
                                        PostableCommandEnumValue = 0,
                                        CommandName = postableCommand.CommandName,
                                        AllowTemporarily = postableCommand.AllowTemporarily,
                                        CommandInterventionMessage = postableCommand.CommandInterventionMessage,
                                        IsDeleted = postableCommand.IsDeleted,
                                        Message = postableCommand.Message,
                                        MessageRtf = postableCommand.MessageRtf,
                                        Mode = postableCommand.Mode,
                                        ModeType = postableCommand.ModeType,
                                        ReqComment = postableCommand.ReqComment,
                                        SendEmail = postableCommand.SendEmail,
                                        AdditionalDataProvider = postableCommand.AdditionalDataProvider,
                                        CompletionValidator = postableCommand.CompletionValidator
                                    };

                                    // Added or replaced the same way as the main entries, so
                                    // repeated calls keep one binding under WALLOPENIG_MODIFY_ID.
                                    if (CommandBinding_MasterPostableCommands.ContainsKey(postableCommandSetting
                                            .CommandCode))
                                        CommandBinding_MasterPostableCommands[postableCommandSetting.CommandCode] =
                                            new CommandBindingIntervention(App, postableCommandSetting.CommandCode,
                                                settings: postableCommandSetting);
                                    else
                                        CommandBinding_MasterPostableCommands.Add(postableCommandSetting.CommandCode,
                                            new CommandBindingIntervention(App, postableCommandSetting.CommandCode,
                                                settings: postableCommandSetting));

                                    CommandBinding_MasterPostableCommands[postableCommandSetting.CommandCode]
                                        .RegisterWithBeforeExecute();
                                }
                            }
                        }
                    }
                    else
                    {
                        // No active postable commands, so the whole dictionary is dropped.
                        CommandBinding_MasterPostableCommands = null;
                    }

                    // Sync management bindings need both the setting and the traffic control flag,
                    // the same condition used for the sync commands above.
                    if (applicableUserInteractionSettings?.EnableSyncManagement == true &&
                        GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive)
                    {
                        var globalMode = applicableUserInteractionSettings.SyncManagementSettings.ProtectionMode;
                        SetSyncCommandBindings(applicableUserInteractionSettings, globalMode, document,
                            !hasSyncMgmtLongCommandsIntervention, !hasSyncMgmtStreamlinedCommandsIntervention);
                    }

                    // Same admin rule as above: this block runs for non-admins, and for admins
                    // only when EnableUserExperienceForAdmins is set.
                    if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) ||
                        (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) &&
                         EnableUserExperienceForAdmins)) //Check to not intervene for admins
                    {
                        // Looked up in the unfiltered settings list, since special-case codes were
                        // removed from the active list above.
                        var fullExplodeInterventionSettings =
                            applicableUserInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x =>
                                x.CommandCode ==
                                SpecialCaseCommandCode_FullExplode);

                        // The explode bindings also need the messages-and-prompts flag to be
                        // active.
                        if (fullExplodeInterventionSettings != null && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                        {
                            // The clone keeps the CommandCode changes below off the settings entry
                            // stored in the applicable settings.
                            var explodeSettings =
                                SoapCommonUtils.DeepClone(fullExplodeInterventionSettings); //Deep Clone

                            // The same clone is given the full-explode context menu id here and
                            // the partial-explode id below.
                            explodeSettings.CommandCode = FULL_EXPLODE_CONTEXTMENU_ID;
                            CommandBinding_FullExplode_ContextMenu =
                                new CommandBindingIntervention(App, FULL_EXPLODE_CONTEXTMENU_ID,
                                    settings: explodeSettings);

                            CommandBinding_FullExplode_ContextMenu.RegisterWithBeforeExecute();

                            explodeSettings.CommandCode = PARTIAL_EXPLODE_CONTEXTMENU_ID;
                            CommandBinding_PartialExplode_ContextMenu =
                                new CommandBindingIntervention(App, PARTIAL_EXPLODE_CONTEXTMENU_ID,
                                    settings: explodeSettings);

                            CommandBinding_PartialExplode_ContextMenu.RegisterWithBeforeExecute();
                        }

                        // Bind-link settings are found by their special-case code; when absent
                        // nothing changes.
                        var bindLink_InterventionSettings =
                            applicableUserInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x =>
                                x.CommandCode == SpecialCaseCommandCode_BindLink);
                        // This changes the settings object held in the applicable settings list
                        // itself, not a copy.
                        if (bindLink_InterventionSettings != null)
                        {
                            //We do not want this one to be allowed to exempt temporarily because of how it should work after the dialog is dismissed.
                            bindLink_InterventionSettings.AllowTemporarily = false;
                        }

                        var fullExplode_InterventionSettings =
                            applicableUserInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x =>
                                string.Equals(x.CommandCode,
                                    SpecialCaseCommandCode_FullExplode));
                        // As with bind-link, the stored full-explode setting is changed in place.
                        if (fullExplode_InterventionSettings != null)
                        {
                            //We do not want this one to be allowed to exempt temporarily because of how it should work after the dialog is dismissed.
                            fullExplode_InterventionSettings.AllowTemporarily = false;
                        }

                        // Each feature flag below either builds and registers its bindings or sets
                        // their fields to null, so a feature turned off in settings leaves no
                        // binding behind.
                        var mirrorFamilyProtection =
                            applicableUserInteractionSettings?.EnableMirrorFamilyProtection == true;
                        if (mirrorFamilyProtection)
                        {
                            // One settings object is shared by both mirror bindings.
                            var specialSettings = new InterventionSettings { IsEnabled = true };
                            CommandBinding_MirrorDrawAxis =
                                new CommandBindingIntervention(App, PostableCommand.MirrorDrawAxis,
                                    settings: specialSettings);
                            CommandBinding_MirrorDrawAxis?.RegisterWithBeforeExecute();

                            CommandBinding_MirrorPickAxis =
                                new CommandBindingIntervention(App, PostableCommand.MirrorPickAxis,
                                    settings: specialSettings);
                            CommandBinding_MirrorPickAxis?.RegisterWithBeforeExecute();
                        }
                        else
                        {
                            CommandBinding_MirrorDrawAxis = null;
                            CommandBinding_MirrorPickAxis = null;
                        }

                        var hideApiPrompt =
                            applicableUserInteractionSettings?.EnableHideElementsInView == true;
                        if (hideApiPrompt)
                        {
                            var specialSettings = new InterventionSettings { IsEnabled = true };
                            // Built from a raw enum value with IsEnabled settings and the
                            // before-execute hook.
                            CommandBinding_HideElementsInView =
                                new CommandBindingIntervention(App, (PostableCommand)35261,
                                    settings: specialSettings);
                            CommandBinding_HideElementsInView?.RegisterWithBeforeExecute();
                        }
                        else
                        {
                            CommandBinding_HideElementsInView = null;
                        }

                        var copyApiPrompt =
                            applicableUserInteractionSettings?.PromptUserForCopyInPlaceFamily == true;
                        if (copyApiPrompt)
                        {
                            // Copy, copy to clipboard and array each get their own IsEnabled
                            // settings object and the before-execute hook.
                            var copySettings = new InterventionSettings { IsEnabled = true };
                            CommandBinding_CopyInPlaceFamily =
                                new CommandBindingIntervention(App, PostableCommand.Copy,
                                    settings: copySettings);
                            CommandBinding_CopyInPlaceFamily?.RegisterWithBeforeExecute();

                            var copyToClipboardSettings = new InterventionSettings { IsEnabled = true };
                            CommandBinding_CopyToClipboardInPlaceFamily =
                                new CommandBindingIntervention(App, PostableCommand.CopyToClipboard,
                                    settings: copyToClipboardSettings);
                            CommandBinding_CopyToClipboardInPlaceFamily?.RegisterWithBeforeExecute();

                            var arraySettings = new InterventionSettings { IsEnabled = true };
                            CommandBinding_ArrayInPlaceFamily =
                                new CommandBindingIntervention(App, PostableCommand.Array,
                                    settings: arraySettings);
                            CommandBinding_ArrayInPlaceFamily?.RegisterWithBeforeExecute();
                        }
                        else
                        {
                            CommandBinding_CopyInPlaceFamily = null;
                            CommandBinding_CopyToClipboardInPlaceFamily = null;
                            CommandBinding_ArrayInPlaceFamily = null;
                        }

                        var groupProtection = applicableUserInteractionSettings?.EnableGroupProtection == true;
                        if (groupProtection)
                        {
                            var specialSettings = new InterventionSettings { IsEnabled = true };
                            // The binding is always stored when group protection is on; it is
                            // registered only when CreateGroup was not already bound from the
                            // postable settings, so the command is not registered twice.
                            CommandBinding_CreateGroupRestrictedElement =
                                new CommandBindingIntervention(App, PostableCommand.CreateGroup,
                                    settings: specialSettings);
                            if (!groupCommandIntervened)
                                CommandBinding_CreateGroupRestrictedElement?.RegisterWithBeforeExecute();
                        }
                        else
                        {
                            CommandBinding_CreateGroupRestrictedElement = null;
                        }
                    }

                    // The pin binding does not depend on the admin check; it is built only when
                    // the unpin prompt is enabled.
                    if (applicableUserInteractionSettings?.PromptUserForUnpin == true)
                    {
                        var specialSettings = new InterventionSettings { IsEnabled = true };
                        CommandBinding_Pin =
                            new CommandBindingIntervention(App, PostableCommand.Pin,
                                settings: specialSettings);
                    }
                    else
                    {
                        CommandBinding_Pin = null;
                    }

                    // A null binding makes this a no-op.
                    CommandBinding_Pin?.Register();

                    //REGISTER CUSTOM UNPIN COMMAND
                    var specialSettingsUnpin = new InterventionSettings { IsEnabled = true };
                    // The unpin binding is built for every active project, regardless of settings
                    // flags or admin rights, with its own validator created from this override.
                    var unpinOverride = new PostableCommandSettings
                    {
                        CommandCode = PostableCommand.Unpin.ToString(),
                        CommandName = Resources.GuardianInterventionView_CommandName_Unpin,
                        PostableCommandEnumValue = (int) PostableCommand.Unpin
                    };
                    unpinOverride.CompletionValidator = CommandCompletionValidator.Create(unpinOverride);
                    CommandBinding_Unpin =
                        new CommandBindingIntervention(App, PostableCommand.Unpin, caption: string.Empty,
                            settings: unpinOverride, specialCaseInterventionSettings: specialSettingsUnpin);

                    CommandBinding_Unpin?.Register(); //Do NOT register with before execute
                    //END UNPIN COMMAND

                    CommandBinding_Duplicate =
                        DuplicateCommandOverride.GetInstance(App);
                    CommandBinding_Duplicate?.RegisterWithBeforeExecute();

                    CommandBinding_Rename =
                        RenameCommandOverride.GetInstance(App);
                    CommandBinding_Rename?.RegisterWithBeforeExecute();

                    // The delete-with-dependents binding needs both the prompt setting and the
                    // admin rule used above.
                    if (applicableUserInteractionSettings?.PromptUserForDeleteWithDependents == true)
                    {
                        if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) ||
                            (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapId) &&
                             Instance.EnableUserExperienceForAdmins)) //Check to not intervene for admins
                        {
                            SetCommandBindingForDeleteWithDependents(applicableUserInteractionSettings);
                        }
                    }

                    if (applicableUserInteractionSettings?.EnableParameterPrompts == true)
                    {
                        // The move binding is built without settings and only when parameter
                        // prompts are enabled.
                        CommandBinding_Move = new CommandBindingIntervention(
                            App, PostableCommand.Move, caption: string.Empty);

                        CommandBinding_Move?.RegisterWithBeforeExecute();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for the 18 listed command codes. Each is compared with the enum value's
        /// ToString text, so a setting matches only when its CommandCode holds exactly that text.
        /// </summary>
        static bool DoesCommandRequireSpecialHandling(string commandCode)
        {
            return commandCode == ((PostableCommand)25082).ToString()
                   || commandCode == ((PostableCommand)26001).ToString()
                   || commandCode == ((PostableCommand)56306).ToString()
                   || commandCode == ((PostableCommand)33703).ToString()
                   || commandCode == ((PostableCommand)33702).ToString()
                   || commandCode == ((PostableCommand)25097).ToString()
                   || commandCode == ((PostableCommand)53612).ToString()
                   || commandCode == ((PostableCommand)56305).ToString()
                   || commandCode == ((PostableCommand)25077).ToString()
                   || commandCode == ((PostableCommand)26002).ToString()
                   || commandCode == ((PostableCommand)25065).ToString()
                   || commandCode == ((PostableCommand)35870).ToString()
                   || commandCode == ((PostableCommand)56667).ToString()
                   || commandCode == ((PostableCommand)35885).ToString()
                   || commandCode == ((PostableCommand)35098).ToString()
                   || commandCode == ((PostableCommand)56370).ToString()
                   || commandCode == ((PostableCommand)25068).ToString()
                   || commandCode == ((PostableCommand)25083).ToString();
        }


        /// <summary>
        /// True only when the document exists, is valid, lives in the cloud and the application's
        /// login user id is null or empty; a null document or a local model gives false.
        /// </summary>
        public bool CheckIfUserSignedOutFromRevitAppForCloudModel(Document document)
        {
            if (document != null &&
                document.IsValidObject && document.IsModelInCloud &&
                string.IsNullOrEmpty(document.Application.LoginUserId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the two sync management bindings from the sync settings and registers each one
        /// only when its flag is true. The first flag controls the SYNC_COMMNAD_ID_SHORTCUT binding
        /// and the second the SYNC_COMMNAD_ID binding.
        /// </summary>
        private void SetSyncCommandBindings(UserInteractionSettings applicableUserInteractionSettings,
            int? interventionMode, Document document,
            bool registerSyncNowCommand, bool registerSyncAndModifySettingsCommand)
        {
            // Returning here leaves both sync binding fields as they were from an earlier call.
            if (CheckIfUserSignedOutFromRevitAppForCloudModel(document))
            {
                return;
            }

            // ModeType takes interventionMode first, then the settings' ProtectionMode, then 2.
            // For example, interventionMode null and ProtectionMode 1 give ModeType 1 and Mode 1;
            // both null give ModeType 2 while Mode stays null.
            var specialSettingsLongStreamlined = new PostableCommandSettings
            {
                CommandCode = SYNC_COMMNAD_ID,
                CommandName = "Command: Sync Conflict with User",
                ModeType = (InterventionModeType)(interventionMode ??
                                                  applicableUserInteractionSettings?.SyncManagementSettings?
                                                      .ProtectionMode ??
                                                  2)
                ,
                Mode = interventionMode != null
                    ? interventionMode
                    : applicableUserInteractionSettings?.SyncManagementSettings?.ProtectionMode,
                SendEmail = applicableUserInteractionSettings?.SyncManagementSettings?.SendEmail,
                ReqComment = applicableUserInteractionSettings?.SyncManagementSettings?.ReqComment,
                Message = applicableUserInteractionSettings?.SyncManagementSettings?.Message,
                MessageRtf = applicableUserInteractionSettings?.SyncManagementSettings?.MessageRtf,
                RTFReference = applicableUserInteractionSettings?.SyncManagementSettings?.RTFReference,
                CommandInterventionMessage = string.Empty,
                PostableCommandEnumValue = 0
            };
            // The binding is always created, even when it is not registered, so
            // RegisterSyncModifyCommandBindings can register it later.
            CommandBinding_SyncProject = new CommandBindingIntervention(App, SYNC_COMMNAD_ID,
                settings: specialSettingsLongStreamlined);
            if (registerSyncAndModifySettingsCommand)
                CommandBinding_SyncProject.Register();

            // Same settings as the binding above, apart from the command code.
            var specialSettingsShortStreamlined = new PostableCommandSettings
            {
                CommandCode = SYNC_COMMNAD_ID_SHORTCUT,
                CommandName = "Command: Sync Conflict with User",
                ModeType = (InterventionModeType)(interventionMode ??
                                                  applicableUserInteractionSettings?.SyncManagementSettings
                                                      ?.ProtectionMode ??
                                                  2)
                ,
                Mode = interventionMode != null
                    ? interventionMode
                    : applicableUserInteractionSettings?.SyncManagementSettings?.ProtectionMode,
                SendEmail = applicableUserInteractionSettings?.SyncManagementSettings?.SendEmail,
                ReqComment = applicableUserInteractionSettings?.SyncManagementSettings?.ReqComment,
                Message = applicableUserInteractionSettings?.SyncManagementSettings?.Message,
                MessageRtf = applicableUserInteractionSettings?.SyncManagementSettings?.MessageRtf,
                RTFReference = applicableUserInteractionSettings?.SyncManagementSettings?.RTFReference,
                CommandInterventionMessage = string.Empty,
                PostableCommandEnumValue = 0
            };
            // Also created unregistered when its flag is false, so RegisterSyncNowCommandBindings
            // can register it later.
            CommandBinding_SyncProject_Shortcut = new CommandBindingIntervention(App, SYNC_COMMNAD_ID_SHORTCUT,
                settings: specialSettingsShortStreamlined);
            if (registerSyncNowCommand)
                CommandBinding_SyncProject_Shortcut.Register();
        }

        /// <summary>
        /// Unregisters both sync bindings with the default arguments.
        /// </summary>
        private void UnregisterSyncCommandBindings()
        {
            UnregisterSyncModifyCommandBindings();
            UnregisterSyncNowCommandBindings();
        }

        /// <summary>
        /// Null-safe: with no sync binding built this does nothing; the application and postCommand
        /// values are passed straight to Unregister.
        /// </summary>
        public void UnregisterSyncModifyCommandBindings(UIApplication uiApplication = null, bool postCommand = false)
        {
            CommandBinding_SyncProject?.Unregister(uiApplication, postCommand);
        }

        /// <summary>
        /// Same as above for the shortcut sync binding.
        /// </summary>
        public void UnregisterSyncNowCommandBindings(UIApplication uiApplication = null, bool postCommand = false)
        {
            CommandBinding_SyncProject_Shortcut?.Unregister(uiApplication, postCommand);
        }

        /// <summary>
        /// Re-registers the existing binding only; it does nothing for a signed-out cloud user or
        /// when SetSyncCommandBindings never built the binding.
        /// </summary>
        public void RegisterSyncModifyCommandBindings(Document document)
        {
            if (CheckIfUserSignedOutFromRevitAppForCloudModel(document))
            {
                return;
            }

            CommandBinding_SyncProject?.Register();
        }

        /// <summary>
        /// Same rule as RegisterSyncModifyCommandBindings, for the shortcut binding.
        /// </summary>
        public void RegisterSyncNowCommandBindings(Document document)
        {
            if (CheckIfUserSignedOutFromRevitAppForCloudModel(document))
            {
                return;
            }

            CommandBinding_SyncProject_Shortcut?.Register();
        }

        /// <summary>
        /// True when either sync binding exists and is not registered; a null binding yields null,
        /// which is not false. For example, a null SyncProject binding and a registered shortcut
        /// give false.
        /// </summary>
        public bool IsSyncCommandUnbound()
        {
            return CommandBinding_SyncProject?.IsRegistered() == false ||
                   CommandBinding_SyncProject_Shortcut?.IsRegistered() == false;
        }
    }
}
