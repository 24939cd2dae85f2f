using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// What this Revit session keeps about its open documents: the workspace, the user session, the
    /// id dictionaries of families and types, element/workset pairs, warnings, cookies and paths.
    /// Per-document data is kept by the document's project cookie.
    /// </summary>
    public class RevitSessionLocal
    {
        public static RevitSessionLocal Instance { get; } = new RevitSessionLocal();

        private WorkspaceInfo workspaceInfo;
        private readonly ConcurrentDictionary<string, Dictionary<PropertyIdentityInfo, long>> idDictionaries = new ConcurrentDictionary<string, Dictionary<PropertyIdentityInfo, long>>();
        private readonly ConcurrentDictionary<string, Dictionary<long, int>> elementWorksets = new ConcurrentDictionary<string, Dictionary<long, int>>();
        private readonly ConcurrentDictionary<string, List<WarningInfo>> warnings = new ConcurrentDictionary<string, List<WarningInfo>>();
        private readonly ConcurrentDictionary<string, HashSet<long>> newElements = new ConcurrentDictionary<string, HashSet<long>>();
        private readonly ConcurrentDictionary<string, string> multiCookieJsons = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> accCurrentPaths = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<Document, string> documentCookies = new ConcurrentDictionary<Document, string>();

        public UserSession UserSession { get; set; } = new UserSession();

        /// <summary>This Revit run as logged to the back end; null until it is logged.</summary>
        public RevitSession RevitSession { get; private set; }

        /// <summary>
        /// Ids of elements waiting for pin protection, by project cookie.
        /// </summary>
        public DictionaryListWrapper<string, long> ElementsForPinProtection { get; } = new DictionaryListWrapper<string, long>();

        public WorkspaceInfo FetchWorkspaceInfo() => workspaceInfo ?? (workspaceInfo = SessionLightCache.Instance.GetWorkspaceInfo());

        public void ResetWorkspaceInfo() => workspaceInfo = null;

        /// <summary>A company admin administers every project; a project admin those whose admin emails hold theirs (with no project, none).</summary>
        public bool HasAdminPriviledgesForThisProject(string projectGuid) => SoapApplication.LicenseInfo?.IsAdminLogged == true
            || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true && !string.IsNullOrEmpty(projectGuid) && SessionLightCache.Instance.GetProjectInfoIfOpen(projectGuid)?.IsLoggedInUserAdminInProject == true;

        private string GetCookie(Document document)
        {
            if (document == null) return string.Empty;
            return documentCookies.GetOrAdd(document, d => MappingHelper.GetSoapDocumentCookie(d) ?? string.Empty);
        }

        public void ResetDocumentProjectCookieCache() => documentCookies.Clear();

        public bool IsDocumentRegisteredAndActive(Document document)
            => IsDocumentRegisteredAndActive(GetCookie(document));

        public bool IsDocumentRegisteredAndActive(string projectCookie)
            => !string.IsNullOrEmpty(projectCookie) && SessionLightCache.Instance.IsProjectRegistrationActive(projectCookie);

        public bool IsDocumentSetToANonNullMapset(string projectCookie)
            => SessionLightCache.Instance.GetMappingSetByProjectCookie(projectCookie) is MappingSet mapset && mapset.Id != -1;

        #region id dictionary of families and types
        public Dictionary<PropertyIdentityInfo, long> GetIDDictionary(Document document)
            => idDictionaries.TryGetValue(GetCookie(document), out var dictionary) ? dictionary : null;

        public Task PrepareIDDictionaryAsync(Document document, string projectGuid, bool reset = false)
        {
            PopulateFamilyAndTypeIdDictionary(document, projectGuid, reset);
            return Task.CompletedTask;
        }

        public void PopulateFamilyAndTypeIdDictionary(Document document, string projectGuid, bool reset = true)
        {
            if (document == null || string.IsNullOrEmpty(projectGuid)) return;
            if (!reset && idDictionaries.ContainsKey(projectGuid)) return;
            var dictionary = new Dictionary<PropertyIdentityInfo, long>();
            var elements = new FilteredElementCollector(document).OfClass(typeof(Family)).ToElements()
                .Concat(new FilteredElementCollector(document).WhereElementIsElementType().ToElements());
            foreach (var element in elements) AddToIdDictionary(document, dictionary, element);
            idDictionaries[projectGuid] = dictionary;
        }

        private static void AddToIdDictionary(Document document, Dictionary<PropertyIdentityInfo, long> dictionary, Element element)
        {
            if (element == null || !(element is Family || element is ElementType)) return;
            var pi = PropertyIdentity.Create(document, element, null);
            if (pi == null) return;
            var existing = dictionary.Keys.FirstOrDefault(x => string.Equals(x.RUid, element.UniqueId));
            if (existing != null) dictionary.Remove(existing);
            dictionary[PropertyIdentityInfo.Create(element.UniqueId, pi)] = element.Id.GetIdValue();
        }

        public void UpdateFamilyAndTypeIdDictionary(Document document, DocumentChangedEventArgs e, string projectCookie)
        {
            if (document == null || e == null || !idDictionaries.TryGetValue(projectCookie ?? string.Empty, out var dictionary)) return;
            foreach (var id in e.GetAddedElementIds().Concat(e.GetModifiedElementIds()))
            {
                AddToIdDictionary(document, dictionary, document.GetElement(id));
            }
        }

        /// <summary>
        /// Deleted ids stay in the dictionary, so the names of deleted families and types can still
        /// be looked up; only the newly-added marks go.
        /// </summary>
        public void RemoveFromFamilyAndTypeIdDictionary(Document document, List<ElementId> deletedIds)
        {
            if (deletedIds == null || !newElements.TryGetValue(GetCookie(document), out var added)) return;
            foreach (var id in deletedIds) added.Remove(id.GetIdValue());
        }

        public void AddNewElement(Document document, string projectCookie, ElementId id)
        {
            if (id == null || string.IsNullOrEmpty(projectCookie)) return;
            newElements.GetOrAdd(projectCookie, _ => new HashSet<long>()).Add(id.GetIdValue());
            if (idDictionaries.TryGetValue(projectCookie, out var dictionary)) AddToIdDictionary(document, dictionary, document?.GetElement(id));
        }
        #endregion

        #region element / workset pairs
        public List<KeyValuePair<long, int>> GetElementWorksetDictionary(Document document)
            => elementWorksets.TryGetValue(GetCookie(document), out var pairs) ? pairs.ToList() : new List<KeyValuePair<long, int>>();

        public void AddNewElementsWorksetPairs(Document document, string projectGuid, List<ElementId> elementIds = null)
        {
            if (document == null || string.IsNullOrEmpty(projectGuid) || !document.IsWorkshared) return;
            var pairs = elementWorksets.GetOrAdd(projectGuid, _ => new Dictionary<long, int>());
            var elements = elementIds == null
                ? new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()
                : elementIds.Select(document.GetElement).Where(x => x != null).ToList();
            foreach (var element in elements)
            {
                if (element.WorksetId != null) pairs[element.Id.GetIdValue()] = element.WorksetId.IntegerValue;
            }
        }

        public void ModifyExistingElementsWorksetPair(Document document, string projectGuid, List<ElementId> elementIds)
        {
            if (elementIds?.Count > 0 && elementWorksets.ContainsKey(projectGuid ?? string.Empty)) AddNewElementsWorksetPairs(document, projectGuid, elementIds);
        }

        public void DeleteElementWorksetPairsFromDictionary(string projectGuid, List<ElementId> elementIds)
        {
            if (elementIds == null || !elementWorksets.TryGetValue(projectGuid ?? string.Empty, out var pairs)) return;
            foreach (var id in elementIds) pairs.Remove(id.GetIdValue());
        }
        #endregion

        #region warnings
        public void PopulateWarnings(Document document, string projectCookie)
        {
            if (document == null || string.IsNullOrEmpty(projectCookie)) return;
            warnings[projectCookie] = document.GetWarnings().Select(x => WarningInfo.Create(document, x)).ToList();
        }

        public List<WarningInfo> GetWarnings(string projectCookie)
            => warnings.TryGetValue(projectCookie ?? string.Empty, out var list) ? list : new List<WarningInfo>();
        #endregion

        public string GetMultiCookieJson(string uniqueId) => multiCookieJsons.TryGetValue(uniqueId ?? string.Empty, out var json) ? json : null;

        public void SetMultiCookieJson(string uniqueId, string json)
        {
            if (uniqueId != null) multiCookieJsons[uniqueId] = json;
        }

        public string GetDocumentACCCurrentPathCache(Document document, out bool wasProcessedEarlier)
        {
            wasProcessedEarlier = accCurrentPaths.TryGetValue(GetCookie(document), out var path);
            return path;
        }

        public void SetDocumentACCCurrentPathCache(Document document, string currentPath) => accCurrentPaths[GetCookie(document)] = currentPath;

        public void ClearProjectData(string projectCookie)
        {
            if (string.IsNullOrEmpty(projectCookie)) return;
            idDictionaries.TryRemove(projectCookie, out _);
            elementWorksets.TryRemove(projectCookie, out _);
            warnings.TryRemove(projectCookie, out _);
            newElements.TryRemove(projectCookie, out _);
            accCurrentPaths.TryRemove(projectCookie, out _);
            ElementsForPinProtection.RemoveList(projectCookie);
            foreach (var document in documentCookies.Where(x => x.Value == projectCookie).Select(x => x.Key).ToList()) documentCookies.TryRemove(document, out _);
        }

        /// <summary>
        /// Logs this Revit run (the first time) and the signed-in user's session to the back end.
        /// </summary>
        public async Task LogNewRevitAndUserSessionAsync(License.UserInfo userInfo, string licenseGuid)
        {
            if (RevitSession == null)
            {
                RevitSession = RevitSession.Create(userInfo, licenseGuid);
                if (RevitSession == null) return;
                await MelreNixAppHelper.Instance.LogNewRevitSessionAsync(RevitSession).ConfigureAwait(false);
            }
            if (RevitSession.UserSessions.Contains(UserSession)) return;
            RevitSession.UserSessions.Add(UserSession);
            await MelreNixAppHelper.Instance.LogNewUserSessionAsync(RevitSession, UserSession).ConfigureAwait(false);
        }

        /// <summary>
        /// Logs the end of the Revit session (and of the user session unless it is kept) and waits
        /// for the back end; then, as asked, clears the session's project data.
        /// </summary>
        public void LogEndOfRevitSessionSynchronously(bool clearProjects, bool clearWorkspace, bool keepUserSession, string reason)
        {
            DiagnosticLogging.Instance.LogLine(1, $"End of Revit session{(string.IsNullOrEmpty(reason) ? string.Empty : ": " + reason)}", OperationTracker.NewEntry());
            if (RevitSession != null)
            {
                RevitSession.EndTime = DateTime.UtcNow;
                if (!keepUserSession) UserSession.EndTime = RevitSession.EndTime;
                var requestOptions = new RequestOptionsEndRevitAndUserSession(RevitSession, UserSession, !keepUserSession, true, UserSession.ProjectSessions);
                Task.Run(() => MelreNixAppHelper.Instance.LogEndOfRevitAndUserSessionAsync(requestOptions, RevitSession.CompanyLicenseGuid)).GetAwaiter().GetResult();
            }
            if (clearProjects)
            {
                foreach (var cookie in idDictionaries.Keys.Concat(elementWorksets.Keys).Concat(warnings.Keys).Distinct().ToList()) ClearProjectData(cookie);
            }
            if (clearWorkspace) ResetWorkspaceInfo();
            if (!keepUserSession) UserSession = new UserSession();
        }
    }
}
