/*
 * Checks each validated Revit document's stored project cookie against the server, then migrates,
 * re-registers, refreshes or clears it, registering new projects according to workspace rules. It
 * also registers and unregisters the add-in's dynamic model updaters. ValidateDocumentCookie reads
 * the current and legacy cookies and lets workshared documents correct their cookie first. It then
 * asks PerformVerification for a server verdict and acts on its action type. Registration goes
 * through RegisterAsANewProject_asPerSettings, which picks a matching rule before calling the full
 * RegisterAsANewProject inside a TransactionGroup. Async helpers are blocked on with
 * GetAwaiter().GetResult(), so these methods finish their server calls on the calling thread.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.ProjectRegistration;
using Soap.Properties;
using Soap.Revit.Updaters;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.WorksetManager;
using Soap.WorksetManager.Helpers;
using MelreNix.Utils;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        public static void ValidateDocumentCookie(Document document, bool awaitOperation, string overwritePath = null, bool autoGroupCloudProject = false, bool assumeExistingProjectAsUserChoiceInPreExistingRecordCheck = false)
        {
            // Captured before any cookie is rewritten, so the multi-cookie JSON stored at the end
            // is keyed by the element that held the cookie when validation began.
            var originalUniqueId = MappingHelper.GetCookieCandidateElementUniqueId(document);
            var cookieGuid = MappingHelper.GetSoapDocumentCookie(document);
            var docInfo = Models.DocumentInformation.Create(document);

            // A non-empty overwritePath replaces the path reported for verification and
            // registration, but only when document information could be created.
            if (!string.IsNullOrEmpty(overwritePath) && docInfo != null)
            {
                docInfo.ProjectPath = overwritePath;
            }

            string currentCookieGUIdInRevit = null;
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            // Migration is needed only when the current slot is empty and the legacy slot is not.
            // For example, current "" and legacy "abc" verify with "abc" and set the flag; current
            // "xyz" always wins.
            var legacyCookie = MappingHelper.GetSoapDocumentCookie(document, true, false);
            var isLegacyCookieMigrationRequired = string.IsNullOrEmpty(cookieGuid) && !string.IsNullOrEmpty(legacyCookie);
            var cookieGuidToUseForVerification = isLegacyCookieMigrationRequired ? legacyCookie : cookieGuid;

            if (document.IsWorkshared)
            {
                // The workshared correction can rewrite the cookie in the document and may set
                // currentCookieGUIdInRevit. Both cookies and the migration flag are re-read
                // afterwards so verification does not use values from before the correction.
                ValidateAndCorrectWorksharedForIndividualUser(document, cookieGuidToUseForVerification, docInfo, out currentCookieGUIdInRevit);
                cookieGuid = MappingHelper.GetSoapDocumentCookie(document);
                legacyCookie = MappingHelper.GetSoapDocumentCookie(document, true, false);
                isLegacyCookieMigrationRequired = string.IsNullOrEmpty(cookieGuid) && !string.IsNullOrEmpty(legacyCookie);
                cookieGuidToUseForVerification = isLegacyCookieMigrationRequired ? legacyCookie : cookieGuid;
            }

            // Any exception from verification or registration is logged with the document title,
            // path, cookie and document info, then swallowed. This lets the multi-cookie update
            // and cloud grouping below still run.
            try
            {
                if (!string.IsNullOrWhiteSpace(cookieGuidToUseForVerification))
                {
                    var result = PerformVerification(cookieGuidToUseForVerification, docInfo);

                    // A verdict without an action type leaves the document and cache unchanged.
                    if (result.ActionType.HasValue)
                    {
                        switch (result.ActionType.Value)
                        {
                            case MelreNix.Enum.DocumentVerificationResultActionType.RegisterCookie:

                                // A still-registered legacy cookie is written into the current
                                // cookie slot, so the next validation finds it there and skips
                                // migration.
                                if (isLegacyCookieMigrationRequired)
                                {
                                    MappingHelper.SetOrGenerateSoapDocumentCookie(document, true, cookieGuidToUseForVerification);
                                }

                                if (document.IsWorkshared)
                                {
                                    // Unsynced changesets are cleared only when the workshared
                                    // document has every change from central and all local changes
                                    // are saved to central. Missing worksharing details count as
                                    // not ready. The clear request is started without being
                                    // awaited, so validation does not wait on it.
                                    var isLocalReady = RevitUtils.GetFileDetails_WorksharedDetails(document)?.AllLocalChangesSavedToCentral ?? false;
                                    if (document.HasAllChangesFromCentral() && isLocalReady)
                                    {
                                        var docInfoForClearChangeset = Models.DocumentInformation.Create(document);
                                        docInfoForClearChangeset.ProjectPath = document.PathName_normalized();
                                        docInfoForClearChangeset.UnnormalizedPath = document.PathName;
                                        MelreNixAppHelper.Instance.ClearUnsyncChangesetsAsync(cookieGuidToUseForVerification, LicenseInfo.UserName, docInfoForClearChangeset).ConfigureAwait(false);
                                    }
                                }
                                break;

                            case MelreNix.Enum.DocumentVerificationResultActionType.CopiedDocumentNotRegistered:
                                // For a copied document, its existing cookie is passed on as the
                                // current cookie. Registration can then keep the source project's
                                // mapping configuration. If no rule registers it, the cookie is
                                // removed because the cleanup flag is true.
                                currentCookieGUIdInRevit = cookieGuidToUseForVerification;
                                RegisterAsANewProject_asPerSettings(workspaceInfo, docInfo, document, currentCookieGUIdInRevit, awaitOperation, true, true);
                                break;

                            case MelreNix.Enum.DocumentVerificationResultActionType.RelinkUnRegisteredProject:
                                // Passing "-" as the current cookie stops registration from
                                // treating the document as continuing an existing instance,
                                // because that value is excluded at the
                                // continueToUseExistingInstanceSetting check.
                                RegisterAsANewProject_asPerSettings(workspaceInfo, docInfo, document, "-", awaitOperation, true, true);
                                break;

                            case MelreNix.Enum.DocumentVerificationResultActionType.UpdateExistingProjectInCache:
                                if (isLegacyCookieMigrationRequired)
                                {
                                    MappingHelper.SetOrGenerateSoapDocumentCookie(document, true, cookieGuidToUseForVerification);
                                }

                                // The cached project entry is refreshed with the file size
                                // measured now, replacing any earlier entry.
                                if (result.ProjectInfo != null)
                                {
                                    result.ProjectInfo.LatestFileSize = docInfo.FileSize;
                                    SessionLightCache.Instance.AddOrReplace_ProjectInfo(result.ProjectInfo);
                                }
                                break;

                            case MelreNix.Enum.DocumentVerificationResultActionType.CookieRemovedDocumentNoLongerRegistered:
                                // In the legacy case the verified value came from the legacy slot
                                // and the current slot is already empty, so the deactivating clear
                                // is only done for a current cookie.
                                if (!isLegacyCookieMigrationRequired)
                                {
                                    MappingHelper.ClearGuaridanCookie_deactive(document);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // With no cookie at all there is nothing to clean up, so the cleanup flag is
                    // false. The current cookie passed on is whatever the workshared correction
                    // produced, or null.
                    RegisterAsANewProject_asPerSettings(workspaceInfo, docInfo, document, currentCookieGUIdInRevit, awaitOperation, false, true);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("param: document.Title", document?.GetProjectNameWithExtension("-"),
                    "param: document.PathName", document?.PathName_normalized(), "local: cookieGuidToUseForVerification", cookieGuidToUseForVerification, "local: docInfo", docInfo?.ToString())
                    .CollectDocumentProperties(document));
            }

            // Family documents are skipped. For others, the session stores the document's
            // multi-cookie JSON under the unique id captured at the start.
            if (document.IsFamilyDocument == false)
            {
                RevitSessionLocal.Instance.SetMultiCookieJson(originalUniqueId, MappingHelper.GetMultiCookieJson(document));
            }

            if (autoGroupCloudProject)
            {
                // The cookie is read again here so that a cookie written during the steps above is
                // the one used for grouping.
                var cookie = MappingHelper.GetSoapDocumentCookie(document);

                if (!string.IsNullOrEmpty(cookie))
                {
                    if (document.IsModelInCloud)
                    {
                        var projectInfo = MelreNixAppHelper.Instance.GetProjectInfoByCookieAsync(cookie).ConfigureAwait(false).GetAwaiter().GetResult();
                        // A non-empty path from RevitUtils replaces the server's project path
                        // before grouping. The grouping call is blocked on until it finishes.
                        var projectInfoOverWiteRequest = RevitUtils.GetUpdateProjectPathName(document);
                        if (projectInfo != null && !string.IsNullOrEmpty(projectInfoOverWiteRequest))
                        {
                            projectInfo.ProjectPath = projectInfoOverWiteRequest;
                        }
                        EnsureAutoGroupingForCloudProjectAsync(document, projectInfo).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                }
            }
        }

        /// <summary>
        /// Blocks on the server verification, then fills a missing MappingSet or missing
        /// ProjectSettings from the project already open in the session cache. For example, a
        /// server result with MappingSet null but a cached entry holding one returns with the
        /// cached set. This keeps the later AddOrReplace from overwriting the cache with an emptier
        /// entry.
        /// </summary>
        private static DocumentGuidVerificationResult PerformVerification(string cookieGuid, DocumentInformation docInfo)
        {
            var result = MelreNixAppHelper.Instance.VerifyDocumentGuid3Async(cookieGuid, docInfo, "-").ConfigureAwait(false).GetAwaiter().GetResult();

            if (result?.ProjectInfo != null)
            {                
                var projectInfoInCache = SessionLightCache.Instance.GetProjectInfoIfOpen(result.ProjectInfo.ProjectCookieGuid);
                if (projectInfoInCache != null)
                {
                    if (result.ProjectInfo.MappingSet == null)
                    {
                        result.ProjectInfo.MappingSet = projectInfoInCache.MappingSet;
                    }
                    if (result.ProjectInfo.ProjectSettings == null)
                    {
                        result.ProjectInfo.SetProjectSettings(projectInfoInCache.ProjectSettings);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing, not even cleanup, when workspaceInfo is null. A project is registered only
        /// when file registration is active and a rule matches. Otherwise the cookie is removed
        /// only if cleanupCookieIfNotRegistering is set.
        /// </summary>
        private static void RegisterAsANewProject_asPerSettings(WorkspaceInfo workspaceInfo, DocumentInformation currentDocInfo, Document document,
            string currentCoookieInRevit, bool awaitOperation, bool cleanupCookieIfNotRegistering, bool autoRegistrationRulesOnly)
        {
            if (workspaceInfo != null)
            {
                var isRegistered = false;
                if (GuardianPausedFeatureFlags.IsFileRegistrationActive)
                {
                    var registrationRule = GetRegistrationSettingForStatisfyingRule(workspaceInfo, currentDocInfo, document, autoRegistrationRulesOnly);
                    isRegistered = registrationRule != null;

                    if (isRegistered)
                    {
                        var useExistingMappingConfig = workspaceInfo.GetCopyRegistrationPreferenceForFileV2()?.UseExistingMappingConfig ?? false;
                        // Existing instance settings are kept only when the preference asks for
                        // the existing mapping config and the cookie is real. A null, empty or "-"
                        // cookie gives false even if the preference is set.
                        var continueToUseExistingInstanceSetting = useExistingMappingConfig &&
                            !string.IsNullOrEmpty(currentCoookieInRevit) &&
                            !string.Equals(currentCoookieInRevit, "-");

                        RegisterAsANewProject(workspaceInfo, document, registrationRule,
                            currentDocInfo, continueToUseExistingInstanceSetting, currentCoookieInRevit, useExistingMappingConfig, awaitOperation);

                        // The session's document-to-cookie cache is reset after registering, so
                        // later lookups read the newly written cookie.
                        RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                    }
                }
                if (!isRegistered)
                {
                    if (cleanupCookieIfNotRegistering)
                    {
                        MappingHelper.ClearGuaridanCookie_remove(document);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an evaluation context from the project path and document, loads the
        /// file-registration condition set, and lets the workspace evaluate its rules against
        /// family, template and workshared flags. A null result means no rule matched, which
        /// callers treat as "not registered".
        /// </summary>
        public static RegistrationSettings GetRegistrationSettingForStatisfyingRule(WorkspaceInfo workspaceInfo, DocumentInformation currentDocInfo, Document document, bool autoRegistrationRulesOnly)
        {
            var evalContext = ConditionEvaluationContext.PrepareFor_FileRegistrationEvaluation(currentDocInfo.ProjectPath, document);
            var fileRegistrationConditionSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.FileRegistration, false, 1);

            var registrationSetting = workspaceInfo.EvaluateRulesForFileRegistrationSettingsV2(
                currentDocInfo.IsFamily, currentDocInfo.IsProjectTemplate, currentDocInfo.IsWorkshared,
                evalContext, fileRegistrationConditionSet, autoRegistrationRulesOnly);
            return registrationSetting;
        }

        internal static ProjectInfo RegisterAsANewProject(Document document, object value, DocumentInformation currentProjectDocInfo, bool v1, string v2, bool v3, bool v4, bool v5)
        {
            return null;
        }

        public static async Task<ProjectInfo> EnsureAutoGroupingForCloudProjectAsync(Document document, ProjectInfo projectInfo)
        {
            // Returns null without changes for a missing or invalid document or a missing project
            // info.
            if (document == null || !document.IsValidObject || projectInfo == null)
            {
                return null;
            }

            if (document.IsModelInCloud)
            {
                // The project info's path is preferred over the document's own path when
                // extracting the cloud project name. An empty name stops grouping.
                var cloudProjectName = CommonUtils.ExtractProjectNameFromPathName(projectInfo.ProjectPath ?? document.PathName);
                if (String.IsNullOrEmpty(cloudProjectName))
                {
                    return null;
                }

                // An update is needed when any of hub id, project id or model URN differs, or when
                // the group name differs from the cloud project name. For example, a null group
                // with cloud project "Tower" compares null to "Tower" and triggers an update.
                var needUpdateProjectInfo = projectInfo.ACCHubId != document.GetHubId() ||
                        projectInfo.ACCProjectId != document.GetProjectId() ||
                        projectInfo.ACCCloudModelUrn != RevitUtils.GetCloudModelUrn(document) ||
                        !string.Equals(projectInfo.GroupInfo?.Name, cloudProjectName);

                if (needUpdateProjectInfo)
                {
                    // These assignments modify the caller's ProjectInfo object before it is sent.
                    // The creation GUID is refreshed here although it is not part of the change
                    // check above.
                    projectInfo.ACCHubId = document.GetHubId();
                    projectInfo.ACCProjectId = document.GetProjectId();
                    if (document.IsWorkshared)
                    {
                        //(for ACC Design Collaboration) update cloud central model value
                        projectInfo.ACCWorksharingCentralGUID = RevitUtils.GetWorksharingCentralGUID(document);
                    }
                    projectInfo.ACCCreationGUID = RevitUtils.GetACCCreationGUID(document);
                    projectInfo.ACCCloudModelUrn = RevitUtils.GetCloudModelUrn(document);

                    // The server's grouping result is returned; when nothing changed, or the model
                    // is not in the cloud, the method returns null.
                    return await MelreNixAppHelper.Instance.EnsureAutoGroupingForCloudProjectAsync(projectInfo, OperationTracker.NewEntry()).ConfigureAwait(false);
                }
            }
            return null;
        }

        public static ProjectInfo RegisterAsANewProject(WorkspaceInfo workspaceInfo, Document document, RegistrationSettings registrationSettings,
            DocumentInformation currentDocInfo, bool isCopyOfExistingProject, string currentCookieInRevit, bool continueUsingSameMapset, bool awaitOperation, bool explicitRegistration = false)
        {
            using (var tg = new TransactionGroup(document))
            {
                tg.Start(Resources.Guardian_Transaction_SettingupCookie);

                // A document without a project name is not registered, and null is returned before
                // any cookie is written.
                if (string.IsNullOrEmpty(currentDocInfo.ProjectName))
                {
                    return null;
                }

                // SkipRegistration acts once: the first call that sees it set resets it and
                // returns null.
                if (SkipRegistration)
                {
                    SkipRegistration = false;
                    return null;
                }

                ProjectInfo preRegOption = null;
                try
                {
                    // An ApplicationException from the confirmation step ends registration with
                    // null. Other exceptions propagate to the caller, which in
                    // ValidateDocumentCookie logs them.
                    preRegOption = ProjectRegistrationManager.PreRegistrationConfirmation(document);
                }
                catch (ApplicationException ex)
                {
                    return null;
                }

                // When the user picked an existing registration, its cookie is written to the
                // document and its project info is cached with prompt settings loaded. No new
                // server registration is made.
                if (preRegOption != null)
                {
                    var opTracker = OperationTracker.NewEntry();
                    DiagnosticLogging.Instance.LogLine($"Existing project registration found, user chose to set registration to it: {preRegOption.ProjectCookieGuid}, {preRegOption.ProjectMappingSetLookupId}", opTracker);
                    var preRegCookie = preRegOption.ProjectCookieGuid;
                    MappingHelper.SetOrGenerateSoapDocumentCookie(document, true, preRegCookie);
                    SessionLightCache.Instance.AwaitBasicData();
                    SessionLightCache.Instance.AddOrReplace_ProjectInfo(preRegOption);
                    LoadParameterPromptSettings(document, preRegCookie);
                    tg.Assimilate();
                    return preRegOption;
                }

                // A cookie is generated if the document has none, so the registration request is
                // sent under the cookie now stored in the document.
                var cookieGuid = MappingHelper.GetOrGenerateSoapDocumentCookie(document, true);
                var copyRegPref = workspaceInfo.GetCopyRegistrationPreferenceForFileV2();

                var reqRegisterNewDoc = RequestOptionsRegisterNewDocumentV2.Create(currentDocInfo, registrationSettings, copyRegPref, currentCookieInRevit, workspaceInfo.WorkspaceGuid);
                var taskToRegister = MelreNixAppHelper.Instance.RegisterNewDocumentAsync(cookieGuid,
                    reqRegisterNewDoc, explicitRegistration).ConfigureAwait(false);

                // Without awaitOperation the registration task runs on its own. The group is
                // assimilated at the end and null is returned, so the cache and worksets are not
                // updated by this call.
                if (awaitOperation)
                {
                    var projectInfo = taskToRegister.GetAwaiter().GetResult();
                    if (projectInfo != null)
                    {
                        SessionLightCache.Instance.AwaitBasicData();
                        SessionLightCache.Instance.AddOrReplace_ProjectInfo(projectInfo);
                        LoadParameterPromptSettings(document, projectInfo.ProjectCookieGuid);

                        //apply the workset set defined in the registration settings
                        if ((registrationSettings != null) && (!string.IsNullOrEmpty(registrationSettings.WorksetSetGuid)))
                        {
                            //only do for non families
                            if (!document.IsFamilyDocument)
                            {
                                //new projects => automatically apply setting, existing projects => check to continue
                                bool applyWSMSetting = true;
                                // New projects always get the rule's workset set. A copy of an
                                // existing project gets it only when the copy preference does not
                                // ask to keep its existing workset set value.
                                if (isCopyOfExistingProject)
                                {
                                    applyWSMSetting = !copyRegPref.UseExistingWorksetSetValue;
                                }
                                if (applyWSMSetting)
                                {
                                    // The set is looked up by GUID among the workspace's workset
                                    // manager sets. If no set matches, nothing is saved to the
                                    // project.
                                    var setSetting = workspaceInfo?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?.FirstOrDefault(x => string.Equals(x.SetGuid, registrationSettings.WorksetSetGuid));                                    
                                    if (setSetting != null)
                                    {
                                        WorksetManagerHelper.SaveSetInfoToProject(document, setSetting, Resources.WorksetManagerView_ProcessAction_TransactionName);
                                    }
                                }
                            }
                        }

                        tg.Assimilate();
                        return projectInfo;
                    }
                }

                // Reached when registration was not awaited or the server returned no project
                // info.
                tg.Assimilate();
            }

            return null;
        }

        /// <summary>
        /// Every updater is marked optional, so Revit does not warn when a document touched by them
        /// is opened without the add-in.
        /// </summary>
        private void RegisterUpdaters(UIControlledApplication application)
        {
            AddInId addInId = application.ActiveAddInId;

            //do not use active view
            var viewportUpdater = new ViewportUpdater(addInId);
            UpdaterRegistry.RegisterUpdater(viewportUpdater);
            UpdaterRegistry.SetIsUpdaterOptional(viewportUpdater.GetUpdaterId(), true);
            var viewportUpdaterFilter = new ElementClassFilter(typeof(Viewport));
            // The viewport updater fires only when Viewport elements are added.
            UpdaterRegistry.AddTrigger(viewportUpdater.GetUpdaterId(), viewportUpdaterFilter, Element.GetChangeTypeElementAddition());


            var addNewElementWorksetManagerUpdater = new AddNewElementWorksetManagerUpdater(addInId);
            UpdaterRegistry.RegisterUpdater(addNewElementWorksetManagerUpdater);
            // The three workset manager updaters get no triggers here. Their ids are kept in
            // static properties for use elsewhere and for clearing on unregister.
            NewElementUpdaterId = addNewElementWorksetManagerUpdater.GetUpdaterId();
            UpdaterRegistry.SetIsUpdaterOptional(NewElementUpdaterId, true);
            //Element Added is per element, thus could spawn multiple, no need to add triggers for this updater

            var changedElementWorksetManagerUpdater = new ChangedElementWorksetManagerUpdater(addInId);
            UpdaterRegistry.RegisterUpdater(changedElementWorksetManagerUpdater);
            ChangedElementUpdaterId = changedElementWorksetManagerUpdater.GetUpdaterId();
            UpdaterRegistry.SetIsUpdaterOptional(ChangedElementUpdaterId, true);

            var pastedElementsWorksetManaugerUpdater = new PastedElementsWorksetManagerUpdater(addInId);
            UpdaterRegistry.RegisterUpdater(pastedElementsWorksetManaugerUpdater);
            PastedElementUpdaterId = pastedElementsWorksetManaugerUpdater.GetUpdaterId();
            UpdaterRegistry.SetIsUpdaterOptional(PastedElementUpdaterId, true);

            var paramaterPromptsUpdater = new ParameterPromptsUpdater(addInId);
            // The parameter prompts updater is registered as optional through the overload's flag.
            // An inverted ElementIsElementTypeFilter makes it fire when non-type elements are
            // added.
            UpdaterRegistry.RegisterUpdater(paramaterPromptsUpdater, true);
            var paramaterPromptsUpdaterFilterElementType = new ElementIsElementTypeFilter(true);
            UpdaterRegistry.AddTrigger(paramaterPromptsUpdater.GetUpdaterId(), paramaterPromptsUpdaterFilterElementType, Element.GetChangeTypeElementAddition());

        }

        /// <summary>
        /// Returns null for a null document or when CategoryRuleHelper yields no categories.
        /// Otherwise it builds a filter over those categories plus model groups.
        /// </summary>
        private static ElementMulticategoryFilter GetElementMultiCategoryFilters(Document document)
        {
            ElementMulticategoryFilter categoryFilter = null;

            if (document == null)
            {
                return categoryFilter;
            }

            var categories = CategoryRuleHelper.GetCategories(document);
            if (categories != null && categories.Any())
            {
                // Each category's id value is cast directly to BuiltInCategory.
                var builtInCategories = categories.Select(x => (BuiltInCategory)x.Id.GetIdValue()).ToList();

                var requiredCategories = new List<BuiltInCategory>();
                requiredCategories.Add(BuiltInCategory.OST_IOSModelGroups); //include model groups

                // Model groups are added only if absent, so a list already containing them is not
                // duplicated. For example, [Walls] becomes [Walls, model groups].
                foreach (var category in requiredCategories)
                {
                    if (builtInCategories.Any(x => x == category) == false)
                    {
                        builtInCategories.Add(category);
                    }
                }

                CategoryRuleHelper.EnsureNewBuiltInCategories(builtInCategories);

                categoryFilter = new ElementMulticategoryFilter(builtInCategories);
            }

            return categoryFilter;
        }

        private void UnregisterUpdaters(UIControlledApplication application)
        {
            // Updater instances are rebuilt with the same add-in id so their UpdaterIds match
            // those registered earlier. The stored ids are then cleared.
            ViewportUpdater viewportUpdater = new ViewportUpdater(application.ActiveAddInId);
            UpdaterRegistry.UnregisterUpdater(viewportUpdater.GetUpdaterId());

            var addNewElementWorksetManagerUpdater = new AddNewElementWorksetManagerUpdater(application.ActiveAddInId);
            UpdaterRegistry.UnregisterUpdater(addNewElementWorksetManagerUpdater.GetUpdaterId());
            NewElementUpdaterId = null;

            var changedElementWorksetManagerUpdater = new ChangedElementWorksetManagerUpdater(application.ActiveAddInId);
            UpdaterRegistry.UnregisterUpdater(changedElementWorksetManagerUpdater.GetUpdaterId());
            ChangedElementUpdaterId = null;

            var pastedElementsWorksetManaugerUpdater = new PastedElementsWorksetManagerUpdater(application.ActiveAddInId);
            UpdaterRegistry.UnregisterUpdater(pastedElementsWorksetManaugerUpdater.GetUpdaterId());
            PastedElementUpdaterId = null;
        }

        /// <summary>
        /// Static, so the ids are shared across instances of this application class.
        /// </summary>
        private static UpdaterId NewElementUpdaterId { get; set; }
        private static UpdaterId ChangedElementUpdaterId { get; set; }
        private static UpdaterId PastedElementUpdaterId { get; set; }

        /// <summary>
        /// Menu and tooltip captions are read from localized resources when the instance is
        /// created.
        /// </summary>
        private readonly string FillPattern = Resources.Menu_FillPatterns;
        private readonly string LinePattern = Resources.Menu_LinePatterns;
        private readonly string SystemFamilyType = Resources.Menu_SystemFamilyTypes;
        private readonly string LineStyles = Resources.Menu_LineStyles;
        private readonly string ViewFilters = Resources.Menu_ViewFilters;
        private readonly string SharedParameters = Resources.Menu_SharedParameters;

        private readonly string ProjectMenuToolTip = Resources.Ribbon_Project_Common_PropertyType_Tooltip;
        private readonly string CloudMenuToolTip = Resources.Ribbon_Cloud_Common_PropertyType_Tooltip;

        private readonly string WorksetManagerTargetName = Resources.Common_WorksetManager_Caption;
        private readonly string WorksetmanagerTargetTooltip = Resources.Ribbon_WorksetManager_Button_Tooltip;

        /// <summary>
        /// Each string key maps to a time and a flag.
        /// </summary>
        private Dictionary<string, Tuple<DateTime, bool>> OpeningDocumentInfos { get; set; } = new Dictionary<string, Tuple<DateTime, bool>>();

        /// <summary>
        /// Each integer key maps to a project info and three flags.
        /// </summary>
        private readonly Dictionary<int, Tuple<ProjectInfo, bool, bool, bool>> ClosingDocumentIds = new Dictionary<int, Tuple<ProjectInfo, bool, bool, bool>>();

    }
}
