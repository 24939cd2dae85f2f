using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Soap.Properties;
using Soap.Revit.Applications;

namespace Soap.Mapping
{
    /// <summary>
    /// The document cookie: the project GUID under which a model is registered. It is kept in the
    /// cookie schema's string field on the model's Project Information element, as JSON that holds
    /// one entry per workspace (the multi-cookie JSON). Models of older versions hold the plain
    /// GUID there instead (the legacy location). A family, which has no Project Information, keeps
    /// its registration in the company's DataStorage element (DataStorageRegistrationHelper).
    /// Writing needs an open transaction; the cookie writers open one when none is open.
    /// </summary>
    public static partial class MappingHelper
    {
        /// <summary>
        /// The registration of a model in one workspace.
        /// </summary>
        public class ProjectGuidAndSettings
        {
            public string ProjectGuid { get; set; }

            public bool IsActive { get; set; }
        }

        private static string CookieFieldName => Resources.MappingCookieSchema_CookieFieldName;

        private static string CurrentWorkspaceGuid => RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid ?? string.Empty;

        public static string NewSoapCookieGuid()
        {
            return Guid.NewGuid().ToString();
        }

        public static Schema CreateSoapDocumentIdSchema()
        {
            var existing = Schema.Lookup(new Guid(Resources.MappingCookieSchema_SchemaGuid));
            if (existing != null)
            {
                return existing;
            }

            var schemaBuilder = new SchemaBuilder(new Guid(Resources.MappingCookieSchema_SchemaGuid));
            schemaBuilder.SetApplicationGUID(new Guid(Resources.MappingCookieSchema_ApplicationGuid));
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetVendorId(Resources.MappingCookieSchema_VendorId);
            var cookieField = schemaBuilder.AddSimpleField(CookieFieldName, typeof(string));
            cookieField.SetDocumentation(Resources.MappingCookieSchema_CookieField_Comment);
            schemaBuilder.SetSchemaName(Resources.MappingCookieSchema_SchemaName);
            return schemaBuilder.Finish();
        }

        private static Element GetCookieCandidateElement(Document document)
        {
            return document?.ProjectInformation;
        }

        public static string GetCookieCandidateElementUniqueId(Document document)
        {
            return GetCookieCandidateElement(document)?.UniqueId;
        }

        /// <summary>
        /// The text stored in the cookie field, trimmed; none when the model holds no cookie.
        /// </summary>
        public static string GetMultiCookieJson(Document document)
        {
            var element = GetCookieCandidateElement(document);
            var schema = Schema.Lookup(new Guid(Resources.MappingCookieSchema_SchemaGuid));
            if (element == null || schema == null)
            {
                return null;
            }

            var entity = element.GetEntity(schema);
            if (entity?.SchemaGUID != schema.GUID)
            {
                return null;
            }

            return entity.Get<string>(schema.GetField(CookieFieldName))?.Trim();
        }

        /// <summary>
        /// Replaces the whole cookie field with the given text (an empty text clears it).
        /// </summary>
        public static void ResetMultiCookieJson(Document document, string multiCookieJson)
        {
            var element = GetCookieCandidateElement(document);
            if (element == null)
            {
                return;
            }

            var schema = CreateSoapDocumentIdSchema();
            var entity = element.GetEntity(schema);
            if (entity?.SchemaGUID != schema.GUID)
            {
                entity = new Entity(schema);
            }

            entity.Set(schema.GetField(CookieFieldName), multiCookieJson ?? string.Empty);
            element.SetEntity(entity);
        }

        /// <summary>
        /// The workspace entries of a multi-cookie JSON; none for an empty text or a legacy (plain)
        /// cookie.
        /// </summary>
        private static Dictionary<string, ProjectGuidAndSettings> ParseMultiCookieJson(string multiCookieJson)
        {
            if (string.IsNullOrEmpty(multiCookieJson) || !multiCookieJson.StartsWith("{"))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<Dictionary<string, ProjectGuidAndSettings>>(multiCookieJson);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The project GUID of the workspace's entry; with activeOnly, none for a deactivated one.
        /// </summary>
        public static string GetProjectCookieFromMultiCookieJson(string multiCookieJson, string workspaceGuid, bool activeOnly)
        {
            var cookies = ParseMultiCookieJson(multiCookieJson);
            if (cookies == null || workspaceGuid == null || !cookies.TryGetValue(workspaceGuid, out var entry) || entry == null)
            {
                return null;
            }

            return activeOnly && !entry.IsActive ? null : entry.ProjectGuid;
        }

        /// <summary>
        /// The model's cookie for the current workspace (a deactivated one too, unless activeOnly);
        /// from the legacy location, the plain cookie of an older version.
        /// </summary>
        public static string GetSoapDocumentCookie(this Document document, bool fromLegacyLocation = false, bool activeOnly = false)
        {
            if (document != null && GetCookieCandidateElement(document) == null)
            {
                var registration = DataStorageRegistrationHelper.GetCompanySpecificDataStorageRegistrationInfo(document);
                return fromLegacyLocation || (activeOnly && registration?.IsActive != true) ? null : registration?.ProjectGuid;
            }

            var stored = GetMultiCookieJson(document);
            if (fromLegacyLocation)
            {
                return !string.IsNullOrEmpty(stored) && !stored.StartsWith("{") ? stored : null;
            }

            return GetProjectCookieFromMultiCookieJson(stored, CurrentWorkspaceGuid, activeOnly);
        }

        private static void SetCurrentWorkspaceEntry(Document document, Func<ProjectGuidAndSettings, ProjectGuidAndSettings> change)
        {
            // Revit refuses a write outside a transaction; callers that hold only a transaction
            // group (or nothing) get one here, as ResetProjectCookieEvent opens its own.
            using var transaction = document == null || document.IsModifiable ? null : new Transaction(document);
            transaction?.Start(Resources.Guardian_Transaction_SettingupCookie);
            if (document != null && GetCookieCandidateElement(document) == null)
            {
                var registration = change(DataStorageRegistrationHelper.GetCompanySpecificDataStorageRegistrationInfo(document));
                if (registration == null)
                {
                    DataStorageRegistrationHelper.DeleteCompanySpecificDataStorageElement(document, null, null);
                }
                else
                {
                    DataStorageRegistrationHelper.CreateOrUpdateCompanySpecificDataStorageElement(document, null, registration.ProjectGuid, registration.IsActive, null);
                }

                transaction?.Commit();
                return;
            }

            var cookies = ParseMultiCookieJson(GetMultiCookieJson(document)) ?? new Dictionary<string, ProjectGuidAndSettings>();
            var workspaceGuid = CurrentWorkspaceGuid;
            cookies.TryGetValue(workspaceGuid, out var entry);
            var changed = change(entry);
            if (changed == null)
            {
                cookies.Remove(workspaceGuid);
            }
            else
            {
                cookies[workspaceGuid] = changed;
            }

            ResetMultiCookieJson(document, JsonConvert.SerializeObject(cookies));
            transaction?.Commit();
        }

        /// <summary>
        /// Stores the given cookie as the current workspace's active one. Without one, the existing
        /// cookie is reactivated, or with forceToCreate a new one is made. Returns the stored cookie.
        /// </summary>
        public static string SetOrGenerateSoapDocumentCookie(this Document document, bool forceToCreate, string cookieGuid = null)
        {
            var cookie = !string.IsNullOrEmpty(cookieGuid) ? cookieGuid : GetSoapDocumentCookie(document);
            if (string.IsNullOrEmpty(cookie))
            {
                if (!forceToCreate)
                {
                    return null;
                }

                cookie = NewSoapCookieGuid();
            }

            SetCurrentWorkspaceEntry(document, _ => new ProjectGuidAndSettings { ProjectGuid = cookie, IsActive = true });
            return cookie;
        }

        public static string GetOrGenerateSoapDocumentCookie(Document document, bool forceToCreate)
        {
            var cookie = GetSoapDocumentCookie(document);
            return !string.IsNullOrEmpty(cookie) ? cookie : SetOrGenerateSoapDocumentCookie(document, forceToCreate);
        }

        /// <summary>
        /// Keeps the current workspace's cookie but marks it inactive.
        /// </summary>
        public static void ClearGuaridanCookie_deactive(Document document)
        {
            SetCurrentWorkspaceEntry(document, entry => entry == null ? null : new ProjectGuidAndSettings { ProjectGuid = entry.ProjectGuid, IsActive = false });
        }

        /// <summary>
        /// Removes the current workspace's cookie.
        /// </summary>
        public static void ClearGuaridanCookie_remove(Document document)
        {
            SetCurrentWorkspaceEntry(document, _ => null);
        }

        /// <summary>
        /// Whether this user can change the cookie element: it is not owned by another user.
        /// </summary>
        public static bool IsCookieElementModifiable(Document document)
        {
            var element = GetCookieCandidateElement(document);
            if (element == null)
            {
                return false;
            }

            return !document.IsWorkshared || WorksharingUtils.GetCheckoutStatus(document, element.Id) != CheckoutStatus.OwnedByOtherUser;
        }

        /// <summary>
        /// In a workshared model, checks the cookie element out; true when this user may edit it.
        /// </summary>
        public static bool AttemptEditingCandidateElementForWorkshared(Document document)
        {
            var element = GetCookieCandidateElement(document);
            if (element == null)
            {
                // A family keeps its registration in a DataStorage element of its own making.
                return document?.IsFamilyDocument == true;
            }

            if (!document.IsWorkshared)
            {
                return true;
            }

            return WorksharingUtils.CheckoutElements(document, new List<ElementId> { element.Id }).Contains(element.Id);
        }
    }
}
