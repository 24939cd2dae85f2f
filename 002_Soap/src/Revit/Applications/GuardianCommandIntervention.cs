/*
 * Keeps one shared record of Revit command-binding interventions and the queues of bindings
 * waiting to be registered, revised or unregistered. Most revise methods only raise
 * SoapApplication external events, and the handlers later call back into ReviseCommandBinding and
 * its company-level and unregister counterparts. Those callbacks drain the queues, but only when
 * the document's project is active and the license is authorized, so queued entries stay until
 * then. SetupCompanyLevelCommandBinding rebuilds the company-level dictionary from the current
 * settings. Setup must run first, because every binding it builds is given App.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.Revit.ExternalEvents;
using Soap.SessionCaching;
using Soap.Utils;
using Application = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;

namespace Soap.Revit.Applications;

public partial class GuardianCommandIntervention
{
    /// <summary>
    /// The Guardian_-prefixed values below use this add-in's own naming instead of the ID_ form
    /// that the other command ids use.
    /// </summary>
    internal const string DRAG_ELEMENTS_ON_SELECTION_COMMAND_ID = "ID_TOGGLE_ALLOW_DRAG_ON_SELECTION";

    internal const string FAMILY_LOADING_DUMMY_COMMAND_ID = "Guardian_FamilyLoadingProtection";
    internal const string MODEL_UPGRADE_DUMMY_COMMAND_ID = "Guardian_ModelUpgradeProtection";
    internal const string SAVE_EARLIERVERSIONFILE_DUMMY_COMMAND_ID = "Guardian_SaveOverEarlierFileVersionProtection";
    internal const string OPEN_CENTRALFILE_DUMMY_COMMAND_ID = "Guardian_OpenCentralFileProtection";

    internal const string OPEN_FILE_NONAPPROVED_LOCATION_DUMMY_COMMAND_ID =
        "Guardian_OpenFileFromNonApprovedProtection";

    internal const string PAUSE_GUARDIAN_DUMMY_COMMAND_ID = "Guardian_PauseGuardianProtection";
    internal const string FAMILY_LIBSETTINGS_DUMMY_COMMAND_ID = "Guardian_FamilyLibrarySettings";
    internal const string FAMILY_TYPES_DUMMY_COMMAND_ID = "Guardian_FamilyTypeProtection";
    internal const string VIEW_TEMPLATES_DUMMY_COMMAND_ID = "Guardian_ViewTemplateProtection";
    internal const string VIEW_FILTERS_DUMMY_COMMAND_ID = "Guardian_ViewFilterProtection";
    internal const string WARNING_DUMMY_COMMAND_ID = "Guardian_WarningProtection";

    internal const string DUPLICATE_COMMAND_ID = "ID_SYM_CLONE";
    internal const string RENAME_COMMAND_ID = "ID_PRJBROWSER_RENAME";
    internal const string PRJBROWSER_DELETE_ID = "ID_PRJBROWSER_DELETE";
    internal const string SCHEDULE_DELETE_ROW_ID = "ID_DELETE_ROWS";
    internal const string WALLOPENIG_MODIFY_ID = "ID_CREATE_WALL_OPENING";

    internal const string FULL_EXPLODE_CONTEXTMENU_ID = "ID_IMPORT_INSTANCE_EXPLODE";
    internal const string PARTIAL_EXPLODE_CONTEXTMENU_ID = "ID_IMPORT_INST_PARTIAL_EXPLODE";
    /// <summary>
    /// The save-to-central command and its shortcut variant are separate ids, so each gets its own
    /// binding (CommandBinding_SyncProject and CommandBinding_SyncProject_Shortcut).
    /// </summary>
    internal const string SYNC_COMMNAD_ID = "ID_FILE_SAVE_TO_CENTRAL";
    internal const string SYNC_COMMNAD_ID_SHORTCUT = "ID_FILE_SAVE_TO_CENTRAL_SHORTCUT";

    List<string> _dontShowAfterCommands;

    private static List<RevitCommandId> commandsRegisteredForBeforeExecuted;
    /// <summary>
    /// The list is created on first read, so callers never receive null, and it is static, so every
    /// instance shares it.
    /// </summary>
    private static List<RevitCommandId> CommandsRegisteredForBeforeExecuted
    {
        get
        {
            commandsRegisteredForBeforeExecuted ??= [];

            return commandsRegisteredForBeforeExecuted;
        }
    }

    /// <summary>
    /// Uses exact, case-sensitive string.Equals against each known ribbon id, and returns true on
    /// the first match.
    /// </summary>
    public static bool IsEditModeEntryButtonClicked(string clickedButtonId)
    {
        return RibbonButtonIdsForEditMode_Entry.Any(x => string.Equals(x, clickedButtonId));
    }

    public static bool IsEditModeExitButtonClicked(string clickedButtonId)
    {
        return RibbonButtonIdsForEditMode_Exit.Any(x => string.Equals(x, clickedButtonId));
    }

    public static bool IsModelInPlaceEditModeExitButtonClicked(string clickedButtonId)
    {
        return RibbonButtonIdsForModelInPlaceEditMode_Exit.Any(x => string.Equals(x, clickedButtonId));
    }

    /// <summary>
    /// Stays null until Setup runs, which is what IsControlledApplicationAvailable reports.
    /// </summary>
    private UIControlledApplication App;

    private static GuardianCommandIntervention instance;
    /// <summary>
    /// Keyed by each setting's CommandCode, so at most one binding is stored per code.
    /// </summary>
    internal Dictionary<string, CommandBindingIntervention> CommandBinding_MasterPostableCommands;
    internal Dictionary<string, CommandBindingIntervention> CommandBinding_MasterPostableCommands_CompanyLevel;
    private CommandBindingIntervention CommandBinding_Pin;
    private CommandBindingIntervention CommandBinding_Unpin;

    /// <summary>
    /// These are work queues: UnregisteredAndRaiseCommandBinding empties BindingToBeRemoved,
    /// ReviseCommandBinding empties BindingToBeRevised, and ReviseCommandBindingWithoutTran empties
    /// BindingWithoutTranToBeRevised.
    /// </summary>
    public List<CommandBindingIntervention> BindingToBeRemoved = [];
    public List<CommandBindingIntervention> BindingToBeRevised = [];
    public List<CommandBindingIntervention> BindingWithoutTranToBeRevised = [];

    public List<CommandBindingIntervention> BindingToBeRemoved_companyLevel = [];
    public List<CommandBindingIntervention> BindingToBeRevised_companyLevel = [];

    private CommandBindingIntervention CommandBinding_Move;

    private CommandBindingIntervention CommandBinding_MirrorDrawAxis;

    private CommandBindingIntervention CommandBinding_MirrorPickAxis;

    private CommandBindingIntervention CommandBinding_CopyInPlaceFamily;

    private CommandBindingIntervention CommandBinding_CopyToClipboardInPlaceFamily;

    private CommandBindingIntervention CommandBinding_ArrayInPlaceFamily;

    private CommandBindingIntervention CommandBinding_CreateGroupRestrictedElement;

    private CommandBindingIntervention CommandBinding_ExportCADFormatDXF;

    private CommandBindingIntervention CommandBinding_ExportCADFormatDGN;

    private CommandBindingIntervention CommandBinding_ExportCADFormatACIS;

    private CommandBindingIntervention CommandBinding_ExportCADFormatSTL;

    private CommandBindingIntervention CommandBinding_ProjectBrowserDelete;

    internal CommandBindingIntervention CommandBinding_Delete;

    private CommandBindingIntervention CommandBinding_ScheduleRowDelete;

    private CommandBindingIntervention CommandBinding_WarningDialog;

    private CommandBindingIntervention CommandBinding_FullExplode_ContextMenu;

    private CommandBindingIntervention CommandBinding_PartialExplode_ContextMenu;

    private DuplicateCommandOverride CommandBinding_Duplicate;

    private RenameCommandOverride CommandBinding_Rename;

    internal CommandBindingIntervention CommandBinding_SyncProject;
    internal CommandBindingIntervention CommandBinding_SyncProject_Shortcut;

    private CommandBindingIntervention CommandBinding_HideElementsInView;

    /// <summary>
    /// A private constructor means the only way to get an instance is through Instance.
    /// </summary>
    private GuardianCommandIntervention()
    {
    }

    public static GuardianCommandIntervention Instance
    {
        get
        {
            // The object is created on first access, and every later access returns that same
            // object.
            if (instance == null) instance = new GuardianCommandIntervention();

            return instance;
        }
    }

    public bool IsControlledApplicationAvailable => App != null;
    public bool IsWarningDialogBeingOpened { get; set; }
    public bool EnableUserExperienceForAdmins { get; set; }

    /// <summary>
    ///     Setup the Control Application for this Revit session.
    /// </summary>
    /// <param name="app"></param>
    public void Setup(UIControlledApplication app)
    {
        App = app;
    }

    /// <summary>
    /// delay is in milliseconds. With 0 the event is raised at once; otherwise the method returns
    /// immediately and a Task.Delay continuation raises it later on a thread-pool thread (for
    /// example, 500 raises it about half a second later). Task.Delay treats -1 as an infinite wait,
    /// so the raise would never happen.
    /// </summary>
    public void ReviseAllCommandBinding(bool resetProjectInfo, int delay = 0)
    {
        // Clearing the cached project info makes the next revision work against fresh project data
        // instead of the last project it used.
        if (resetProjectInfo) ResetLastProjectInfo();
        if (delay == 0)
        {
            //Raise to revise actual command binding
            SoapApplication
                .ReviseCommandBindingExternalEvent.CheckAndRaise();
            return;
        }

        Task.Delay(delay)
            .ContinueWith(task =>
            {
                SoapApplication
                    .ReviseCommandBindingExternalEvent.CheckAndRaise();
            });
    }

    public void ReviseAllCommandBinding_companyLevel()
    {
        //Raise to revise actual command binding
        SoapApplication
            .ReviseCompanyLevelCommandBindingExternalEvent.CheckAndRaise();
    }

    public void ReviseSyncCommandsBinding()
    {
        // The IsPending check stops a second request from raising the event again while one is
        // already queued.
        if (!SoapApplication.ReviseSyncCommandsBindingExternalEvent.IsPending)
        {
            //Raise to revise actual command binding
            SoapApplication
                .ReviseSyncCommandsBindingExternalEvent.Raise();
        }
    }

    public void RevisePinUnpiCommandBinding()
    {
        if (!SoapApplication.RevisePinUnpinCommandBindingExternalEvent.IsPending)
        {
            //Raise to revise actual command binding
            SoapApplication
                .RevisePinUnpinCommandBindingExternalEvent.Raise();
        }
    }

    public void ReviseDeleteCommandBinding(bool rebindCommand)
    {
        if (!SoapApplication.ReviseDeleteWithDependentBindingExternalEvent.IsPending)
        {
            // The option is written to a shared singleton that the handler reads when it runs.
            // Because of the IsPending guard, a rebindCommand value passed while an event is
            // already pending is dropped.
            ReviseDeleteCommandBindingExternalEvent.EventOptions.Instance.RebindCommand = rebindCommand;
            //Raise to revise actual command binding
            SoapApplication
                .ReviseDeleteWithDependentBindingExternalEvent.Raise();
        }
    }

    private ProjectInfo LastProjectInfoUsedForCommandBinding { get; set; }

    private void ResetLastProjectInfo()
    {
        LastProjectInfoUsedForCommandBinding = null;
    }

    public void ReviseCommandBindingWithoutTran(Document document)
    {
        // A null or empty queue skips all work, including the project lookup.
        if (BindingWithoutTranToBeRevised?.Any() ?? false)
        {
            var docCookie = document.GetSoapDocumentCookie();

            var currentProject = SessionLightCache.Instance.GetProjectInfo(docCookie, true, nameof(ReviseCommandBinding));
            if (currentProject?.IsActive == true && SoapApplication.LicenseInfo_IsAuthorized)
            {
                // Each queued binding is registered here. Any entry with the same Revit command id
                // is then removed from BindingToBeRevised, so ReviseCommandBinding does not
                // register it a second time.
                foreach (var binding in BindingWithoutTranToBeRevised)
                {
                    binding.Register();
                    var commandId = binding.GetRevitCommandId();

                    if (commandId != null)
                    {
                        var alreadyExist = BindingToBeRevised?.FirstOrDefault(x =>
                            x.GetRevitCommandId()?.Id == commandId.Id);
                        if (alreadyExist != null) BindingToBeRevised.Remove(alreadyExist);
                    }
                }

                // The queue is cleared only on the active-and-authorized path; otherwise it is
                // kept for a later call.
                BindingWithoutTranToBeRevised.Clear();
            }
        }
    }

    /// <summary>
    /// Registers every queued binding for an active, licensed project, then re-arms the
    /// special-case command settings. It ends by raising the revise event again without resetting
    /// the project info.
    /// </summary>
    public void ReviseCommandBinding(Document document)
    {
        var docCookie = document.GetSoapDocumentCookie();
        var currentProject = SessionLightCache.Instance.GetProjectInfo(docCookie, true, nameof(ReviseCommandBinding));
        if (currentProject?.IsActive == true && SoapApplication.LicenseInfo_IsAuthorized)
        {
            var interactionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document);

            if (BindingToBeRevised != null)
            {
                // This is the command id of the warning page, or null when the lookup fails.
                var spawnDialogId = RevitCommandId.LookupPostableCommandId(PostableCommand.WarningPage)?.Id;

                foreach (var binding in BindingToBeRevised)
                {
                    var commandId = binding.GetRevitCommandId();
                    // Only the binding whose command id equals the warning-page id (or both are
                    // null) gets the group-protection flag. For example, if a binding's id differs
                    // from the warning id, the parameterless Register() is used.
                    if ((commandId == null && spawnDialogId == null) ||
                        (commandId != null && commandId.Id == spawnDialogId))
                        binding.Register(interactionSettings?.EnableGroupProtection == true);
                    else binding.Register();
                }

                // Clearing BindingWithoutTranToBeRevised here drops those entries without
                // registering them in this method.
                BindingToBeRevised.Clear();
                BindingWithoutTranToBeRevised.Clear();
            }

            //  This is for Show/Hide link (ID_BIND_LINK)
            if (interactionSettings != null && interactionSettings.PostableCommandSettings != null)
            {
                // Resetting AllowTemporarily to false for the bind-link and full-explode settings
                // means a temporary allowance lasts only until the next revision.
                var blockNativeShowHideLink = interactionSettings.PostableCommandSettings.FirstOrDefault(x =>
                    string.Equals(x.CommandCode, SpecialCaseCommandCode_BindLink));
                if (blockNativeShowHideLink != null)
                    blockNativeShowHideLink.AllowTemporarily = false;

                var blockNativeFullExplode = interactionSettings.PostableCommandSettings.FirstOrDefault(
                    x => string.Equals(x.CommandCode, SpecialCaseCommandCode_FullExplode));
                if (blockNativeFullExplode != null)
                    blockNativeFullExplode.AllowTemporarily = false;
            }
        }

        // This runs on every call, even when the project is inactive or the license is
        // unauthorized, because it sits outside the if block.
        ReviseAllCommandBinding(false);
    }

    public void ReviseCommandBinding_companyLevel(Document document)
    {
        // Without a license, both the queue processing and the re-raise of the company-level event
        // are skipped.
        if (!SoapApplication.LicenseInfo_IsAuthorized) return;

        if (BindingToBeRevised_companyLevel?.Any() ?? false)
        {
            // Every company-level binding is registered without the group-protection argument.
            foreach (var binding in BindingToBeRevised_companyLevel)
                //  For now third party commands are being register with no group protection
                binding.Register();

            BindingToBeRevised_companyLevel.Clear();
        }

        ReviseAllCommandBinding_companyLevel();
    }

    /// <summary>
    /// Each binding is passed the optional UIApplication and the postCommand flag (defaults: null
    /// and true), and then the queue is emptied.
    /// </summary>
    public void UnregisteredAndRaiseCommandBinding(UIApplication uiApplication = null, bool postCommand = true)
    {
        if (BindingToBeRemoved != null)
        {
            foreach (var binding in BindingToBeRemoved) binding.Unregister(uiApplication, postCommand);

            BindingToBeRemoved.Clear();
        }
    }

    public void UnregisteredAndRaiseCompanyLevelCommandBinding(UIApplication uiApplication = null,
        bool postCommand = true)
    {
        if (BindingToBeRemoved_companyLevel != null)
        {
            foreach (var binding in BindingToBeRemoved_companyLevel) binding.Unregister(uiApplication, postCommand);

            BindingToBeRemoved_companyLevel.Clear();
        }
    }

    /// <summary>
    /// Tears down any existing company-level bindings, then rebuilds and registers them from the
    /// current company settings, but only for the users that the admin rule admits.
    /// </summary>
    public void SetupCompanyLevelCommandBinding()
    {
        // Existing bindings are unregistered with postCommand false, so nothing is re-posted while
        // the dictionary is rebuilt.
        if (CommandBinding_MasterPostableCommands_CompanyLevel is not null)
            foreach (var bindingCode in CommandBinding_MasterPostableCommands_CompanyLevel.Keys)
                CommandBinding_MasterPostableCommands_CompanyLevel[bindingCode]?.Unregister(null, false);

        var companyLevelSettings = SoapCommonUtils.GetCompanyLevelCustomInteractionSettings();
        // When no settings are returned, the old entries stay in the dictionary even though they
        // were just unregistered.
        if (companyLevelSettings != null)
        {
            EnableUserExperienceForAdmins = companyLevelSettings?.EnableMonitorAllCommandsForAdmin ?? false;
            var postableCommandSettings = companyLevelSettings?.PostableCommandSettings?.ToList();
            if (postableCommandSettings != null && postableCommandSettings.Any())
            {
                // Because && binds tighter than ||, this means: both admin flags are exactly
                // false, or either flag is true and EnableUserExperienceForAdmins is set. An admin
                // with the option off therefore gets no bindings. A null LicenseInfo fails both
                // branches.
                if (SoapApplication.LicenseInfo?.IsAdminLogged == false &&
                    SoapApplication.LicenseInfo?.IsProjectAdminLogged == false ||
                    ((SoapApplication.LicenseInfo?.IsAdminLogged ?? false) ||
                     (SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false)) && EnableUserExperienceForAdmins)
                {
                    if (CommandBinding_MasterPostableCommands_CompanyLevel is null)
                        CommandBinding_MasterPostableCommands_CompanyLevel = new Dictionary<string, CommandBindingIntervention>();

                    foreach (var postableCommandSetting in postableCommandSettings)
                    {
                        // An exit-command setting with no CompletionValidator gets one built from
                        // its own settings.
                        if (string.Equals(postableCommandSetting.CommandCode, "ID_APP_EXIT")
                            && postableCommandSetting.CompletionValidator == null)
                            postableCommandSetting.CompletionValidator = CommandCompletionValidator.Create(postableCommandSetting);

                        // A setting with a nonzero enum value (and not the add-in manager code) is
                        // bound through its PostableCommand and registered with Register. A
                        // repeated CommandCode replaces the stored entry with a binding for the
                        // later setting.
                        if (postableCommandSetting.PostableCommandEnumValue != 0 &&
                            !string.Equals(postableCommandSetting.CommandCode, "ID_ADD_IN_MANAGER"))
                        {
                            if (CommandBinding_MasterPostableCommands_CompanyLevel.ContainsKey(postableCommandSetting
                                    .CommandCode))
                                CommandBinding_MasterPostableCommands_CompanyLevel[
                                    postableCommandSetting.CommandCode] = new CommandBindingIntervention(App,
                                    (PostableCommand)postableCommandSetting.PostableCommandEnumValue!, null,
                                    postableCommandSetting);
                            else
                                CommandBinding_MasterPostableCommands_CompanyLevel.Add(postableCommandSetting.CommandCode,
                                    new CommandBindingIntervention(App,
                                        (PostableCommand)postableCommandSetting.PostableCommandEnumValue!, null,
                                        postableCommandSetting));

                            CommandBinding_MasterPostableCommands_CompanyLevel[postableCommandSetting.CommandCode]
                                .Register();
                        }
                        else if (postableCommandSetting.PostableCommandEnumValue == 0 ||
                                 string.Equals(postableCommandSetting.CommandCode, "ID_ADD_IN_MANAGER"))
                        {
                            if (CommandBinding_MasterPostableCommands_CompanyLevel.ContainsKey(postableCommandSetting
                                    .CommandCode))
                                CommandBinding_MasterPostableCommands_CompanyLevel[postableCommandSetting.CommandCode] =
                                    new CommandBindingIntervention(App, postableCommandSetting.CommandCode,
                                        postableCommandSetting);
                            else
                                CommandBinding_MasterPostableCommands_CompanyLevel.Add(postableCommandSetting.CommandCode,
                                    new CommandBindingIntervention(App, postableCommandSetting.CommandCode,
                                        postableCommandSetting));

                            CommandBinding_MasterPostableCommands_CompanyLevel[postableCommandSetting.CommandCode]
                                .RegisterWithBeforeExecute();
                        }
                    }
                }
            }
            else
            {
                // An empty or missing command list drops the dictionary entirely, after its
                // earlier entries were unregistered above.
                CommandBinding_MasterPostableCommands_CompanyLevel = null;
            }
        }
    }
}
