/*
 * Stores one registration record per company inside a Revit document. The record is JSON text
 * holding a company guid, a project cookie guid and an active flag, kept in a single string field
 * of an extensible-storage entity on a DataStorage element. Elements are identified by a name
 * built from the company guid, compared case-insensitively, together with the presence of the
 * cookie schema. Writing first deletes every matching element that does not hold the expected
 * project guid and any duplicates, then reuses or creates one element and overwrites its entity.
 * Creating, deleting and setting entities change the document, which the Revit API allows only
 * inside an open transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using Autodesk.Revit.DB;

namespace Soap.Mapping;

public static class DataStorageRegistrationHelper
{
    /// <summary>
    /// The payload serialized as JSON into the cookie field. ProjectGuid and IsActive come from the
    /// base settings type.
    /// </summary>
    public class CompanySpecificProjectRegistrationInfo : MappingHelper.ProjectGuidAndSettings
    {
        public string CompanyGuid { get; set; }
    }
        
    /// <summary>
    /// The field name and the schema identifiers come from resources. SchemaGuid is parsed into a
    /// Guid afresh on every lookup.
    /// </summary>
    private static string CookieFieldName => Resources.MappingCookieSchema_CookieFieldName;
    private static string SchemaGuid => Resources.MappingCookieSchema_SchemaGuid;
    private static string ApplicationGuid => Resources.MappingCookieSchema_ApplicationGuid;
    private static string VendorId => Resources.MappingCookieSchema_VendorId;
    /// <summary>
    /// Used as the fallback whenever a caller passes a null company guid. It is null when there is
    /// no license info.
    /// </summary>
    private static string CurrentCompanyGuid => SoapApplication.LicenseInfo?.CompanyId;

    /// <summary>
    /// The steps run in a fixed order. The schema must exist before cleanup can read payloads, and
    /// cleanup must run before GetOrCreateDataStorage so that the first match it finds is the
    /// element that survived.
    /// </summary>
    public static void CreateOrUpdateCompanySpecificDataStorageElement(Autodesk.Revit.DB.Document document, string companyGuid, string projectCookieGuid, bool isActive, OperationTracker ot)
    {
        if (document == null || !document.IsValidObject) return;
        // Only null triggers the fallback. An explicitly empty guid is passed through unchanged.
        if (companyGuid == null) companyGuid = CurrentCompanyGuid;
        ot = ot ?? OperationTracker.NewEntry();
        DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.CreateOrUpdateCompanySpecificDataStorageElement: fetching scema and datastore", () => ot);

        // Creates the schema when it is not registered yet, because the payload cannot be written
        // without it.
        var schema = GetOrCreateCookieSchema();
        // remove any datastorages that are not the right ones
        CleanupDataStorageElements(document, companyGuid, projectCookieGuid, schema, ot.Forward());
        var ds = GetOrCreateDataStorage(document, companyGuid, ot.Forward());
        var payload = new CompanySpecificProjectRegistrationInfo
        {
            CompanyGuid = companyGuid,
            ProjectGuid = projectCookieGuid,
            IsActive = isActive,
        };
        // This overwrites any earlier payload completely, so all three values are rewritten on
        // every call.
        SetRegistrationPayload(ds, schema, payload);
        DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.CreateOrUpdateCompanySpecificDataStorageElement: Done", () => ot);
    }
    /// <summary>
    /// Removes every matching element for the company, not just the first one found.
    /// </summary>
    public static void DeleteCompanySpecificDataStorageElement(Autodesk.Revit.DB.Document document, string companyGuid, OperationTracker ot)
    {
        if (document == null) return;
        if(companyGuid == null) companyGuid = CurrentCompanyGuid;
        // With no company guid at all, even after the fallback, nothing is deleted.
        if (string.IsNullOrEmpty(companyGuid)) return;
        ot = ot ?? OperationTracker.NewEntry();

        var dsElements = FindDataStorageElements(document, companyGuid); 
        if (dsElements != null)
        {
            foreach (var ds in dsElements)
            {
                if (ds != null) { 
                    DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.DeleteCompanySpecificDataStorageElement: Deleting element", () => ot);
                    document.Delete(ds.Id);
                } else { 
                    DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.DeleteCompanySpecificDataStorageElement: Element not found", () => ot);
                }
            }
        } else { 
            DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.DeleteCompanySpecificDataStorageElement: Elements not found", () => ot);
        }
    }
    /// <summary>
    /// A caller that already has the element can pass ds and skip the name lookup. Every failure
    /// along the way returns null rather than throwing.
    /// </summary>
    public static CompanySpecificProjectRegistrationInfo GetCompanySpecificDataStorageRegistrationInfo(Autodesk.Revit.DB.Document document, string companyGuid = null, DataStorage ds = null, OperationTracker ot = null)
    {
        ot = ot?? OperationTracker.NewEntry();
        DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.GetCompanySpecificDataStorageRegistrationInfo", () => ot);
        if (document == null) return null;
        if (companyGuid == null) companyGuid = CurrentCompanyGuid;
        if (string.IsNullOrEmpty(companyGuid)) return null;

        // Only looks the schema up and does not create it, so reading never registers a schema in
        // the session.
        var schema = LookupCookieSchema();
        if (schema == null) return null;

        if (ds == null) ds = FindDataStorage(document, companyGuid);
        if (ds == null) return null;

        return getRegistrationInfoFromDataStorageElement(ot, schema, ds);
    }
    /// <summary>
    /// Shared by the read path and by cleanup. A null result means the element has no usable
    /// payload, and cleanup deletes elements in that state.
    /// </summary>
    private static CompanySpecificProjectRegistrationInfo getRegistrationInfoFromDataStorageElement(OperationTracker ot, Schema schema, DataStorage ds)
    {
        var field = schema.GetField(CookieFieldName);
        if (field == null) return null;

        var ent = ds.GetEntity(schema);
        // An entity that is invalid for this schema, or belongs to a different one, counts as no
        // payload.
        if (ent?.SchemaGUID != schema.GUID) return null;

        var raw = ent.Get<string>(field);
        raw = raw?.Trim();
        // A field that is empty or holds only whitespace is treated as no payload.
        if (string.IsNullOrEmpty(raw)) return null;

        // Malformed JSON is swallowed here, and the method falls through to return null.
        try {
            DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.GetCompanySpecificDataStorageRegistrationInfo: json: " + raw, () => ot);
            var info = JsonConvert.DeserializeObject<CompanySpecificProjectRegistrationInfo>(raw);
            if (info != null) return info;
        } catch {
        }
        return null;
    }

    private static string getDataStorageNameForCompanyGuid(string companyGuid)
    {
        // The company guid is appended verbatim. Lookups compare this name ignoring case.
        return $"Guardian_CS_ProjectRegistration_{companyGuid}";
    }

    private static void CleanupDataStorageElements(Autodesk.Revit.DB.Document document, string companyGuid, string correctProjectCookieGuid, Schema schema, OperationTracker ot)
    {
        // With no schema, nothing is deleted, so elements of unknown content survive.
        if (schema == null) return;
        var dsElements = FindDataStorageElements(document, companyGuid);
        bool foundCorrect = false;
        if (dsElements != null)
        {
            foreach (var ds in dsElements)
            {
                var ri = getRegistrationInfoFromDataStorageElement(ot, schema, ds);
                if (ri != null)
                {
                    // Keeps only the first element whose ProjectGuid equals the expected guid
                    // under ordinal comparison. Later equal ones are duplicates and are deleted.
                    if (!string.Equals(ri.ProjectGuid, correctProjectCookieGuid) || foundCorrect)
                        document.Delete(ds.Id);
                    else foundCorrect = true;
                }
                else
                {
                    document.Delete(ds.Id);
                }
            }
        }
    }
    private static DataStorage GetOrCreateDataStorage(Autodesk.Revit.DB.Document document, string companyGuid, OperationTracker ot)
    {
        var existing = FindDataStorage(document, companyGuid);
        // An element that is found but no longer valid is not reused, and a new one is created
        // instead.
        if (existing != null && existing.IsValidObject) { return existing; }
        ot = ot ?? OperationTracker.NewEntry();
        DiagnosticLogging.Instance.LogIfEnabled(() => "DataStorageRegistrationHelper.GetOrCreateDataStorage: existing == null; creating new datastorage element", () => ot);

        var ds = DataStorage.Create(document);
        // A failure to assign the name is ignored. An element left without this name does not
        // match the name filter in later lookups.
        try { ds.Name = getDataStorageNameForCompanyGuid(companyGuid); } catch { }
        return ds;
    }

    private static DataStorage FindDataStorage(Autodesk.Revit.DB.Document document, string companyGuid)
    {
        // With no company guid, no element can match, and null is returned.
        if (string.IsNullOrEmpty(companyGuid)) return null;
        string name = getDataStorageNameForCompanyGuid(companyGuid);

        var col = new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(DataStorage));
        var schemaGuid = new Guid(SchemaGuid);
        // Returns the first element whose name and schema both match. If there are duplicates, the
        // others are ignored here.
        return col.Cast<DataStorage>().FirstOrDefault(x =>
            string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) &&
            x.GetEntitySchemaGuids().Contains(schemaGuid));
    }

    public static List<DataStorage> FindDataStorageElements(Autodesk.Revit.DB.Document document, string companyGuid)
    {
        // Returns null only for a missing company guid. Otherwise it returns a list, which may be
        // empty.
        if (string.IsNullOrEmpty(companyGuid)) return null;
        string name = getDataStorageNameForCompanyGuid(companyGuid);

        var col = new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(DataStorage));
        var schemaGuid = new Guid(SchemaGuid);
        // The list is materialized with ToList so that callers can delete elements while iterating
        // over it.
        return col.Cast<DataStorage>().Where(x =>
            string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) &&
            x.GetEntitySchemaGuids().Contains(schemaGuid)).ToList();
    }

    private static void SetRegistrationPayload(DataStorage dataStorage, Schema schema, CompanySpecificProjectRegistrationInfo info)
    {
        // Missing inputs or a missing field make the write a silent no-op.
        if (dataStorage == null || schema == null || info == null) return;
        var field = schema.GetField(CookieFieldName);
        if (field == null) return;
        var ent = dataStorage.GetEntity(schema);
        // An invalid or foreign entity is replaced by a new, empty entity of this schema before
        // the field is set.
        if(ent?.SchemaGUID != schema.GUID) ent = new Entity(schema);
        var str = JsonConvert.SerializeObject(info);
        ent.Set(field, str);
        dataStorage.SetEntity(ent);
    }

    private static Schema LookupCookieSchema()
    {
        return Schema.Lookup(new Guid(SchemaGuid));
    }
    private static Schema GetOrCreateCookieSchema()
    {
        // Creation is delegated to MappingHelper, which is expected to produce the schema found
        // under SchemaGuid on later lookups.
        var schema = LookupCookieSchema();
        if (schema != null) { return schema; }
        return MappingHelper.CreateSoapDocumentIdSchema();
    }
}
