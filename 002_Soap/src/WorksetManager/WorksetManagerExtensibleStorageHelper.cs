/*
 * Reads, writes and clears a SetsSetting stored on the document's ProjectInformation element
 * through Revit extensible storage. Each access goes through MultiCompanyExtensibleStorageHelper
 * with the licensed company id and a single string field name. Writing clears any existing entry
 * before setting the new one. The transaction-wrapped entry point opens and commits its own
 * transaction, while the "WithoutTransaction" variant needs the caller to have one open. The
 * schema is rebuilt from resource GUIDs and names on each read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Models;
using Newtonsoft.Json;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Workset manager extensible Storage
    /// </summary>
    public class WorksetManagerExtensibleStorageHelper
    {
        #region Private/Protected Member
        /// <summary>
        /// Documentation text attached to the schema's single string field.
        /// </summary>
        private const string FieldBuilderDocumentation = "Workset manager document identifier";

        // ReSharper disable once InconsistentNaming
        private static string SCHEMA_WORKSETMANAGER_FIELDNAME = Resources.WorksetManagerSchema_FieldName;
        private static string SchemaName = Resources.WorksetManagerSchema_Name;
        #endregion

        #region Private/Public string
        /// <summary>
        /// This is null when SoapApplication.LicenseInfo is null; it is passed as the first
        /// argument to the helper's Get, Set and Remove calls.
        /// </summary>
        private static string CompanyGuid
        {
            get { return SoapApplication.LicenseInfo?.CompanyId;}
        }
        #endregion
        #region Private/Public Functions

        /// <summary>
        /// Get the Workset Manager for this document
        /// </summary>
        public static SetsSetting GetWorksetManagerInfo(Document document)
        {
            // Null documents and family documents return null without touching storage.
            SetsSetting setInfo = null;
            if (document != null && !document.IsFamilyDocument)
            {
                var setSchema = CreateWorksetManagerIdentifierSchema();
                setInfo = GetSetSettingInformation(document.ProjectInformation, setSchema);
            }

            return setInfo;
        }
        private static SetsSetting GetSetSettingInformation(Element projectInformantionElement, Schema schema)
        {
            // The two out values from the helper are discarded, so only the returned settings
            // reach the caller.
            return MultiCompanyExtensibleStorageHelper<SetsSetting>.Get(CompanyGuid, projectInformantionElement, schema,
            SCHEMA_WORKSETMANAGER_FIELDNAME, out _, out _);
        }

        /// <summary>
        /// Creates a new workset manager identifier for this document
        /// </summary>
        public static void CreateNewWorksetManagerIdentifierForDocument(Document document, SetsSetting setInfo, string transactionname)
        {
            if (document == null) return;
            // The transaction takes the caller-supplied name, and the storage changes are
            // committed together.
            using (var transaction = new Transaction(document, transactionname))
            {
                transaction.Start();
                CreateNewWorksetManagerIdentifierFromDocumentWithoutTransaction(document, setInfo);
                transaction.Commit();
            }
            
        }
        /// <summary>
        /// Clearing comes before setting, so the new settings replace any stored entry instead of
        /// sitting alongside it; the caller must already hold an open transaction.
        /// </summary>
        public static void CreateNewWorksetManagerIdentifierFromDocumentWithoutTransaction(Document document, SetsSetting setInfo)
        {
            ClearWorksetManagerIdentifierFromStorage(document);
            var schemaGuid = CreateWorksetManagerIdentifierSchema();
            SetWorksetManagerToProjectEntity(document, schemaGuid, setInfo);
        }
        /// <summary>
        /// Sets the workset manager settings to the Project Information of the document
        /// </summary>
        private static void SetWorksetManagerToProjectEntity(Document document, Schema worksetManagerSchema, SetsSetting setInfo)
        {
            // Perform this only for non family documents
            if (document?.ProjectInformation == null || worksetManagerSchema == null) return;
            // Writes under the current CompanyGuid; the guard above skips documents without
            // ProjectInformation and a null schema.
            MultiCompanyExtensibleStorageHelper<SetsSetting>.Set(CompanyGuid, setInfo, document.ProjectInformation,
                worksetManagerSchema, SCHEMA_WORKSETMANAGER_FIELDNAME, out _, out _);
        }
        /// <summary>
        /// Clears out the workset manager identifiers that currently exist in this instance
        /// </summary>
        public static void ClearWorksetManagerIdentifierFromStorage(Document document)
        {
            if(document == null) return;
            // The schema is looked up among registered schemas rather than built, so if none named
            // SchemaName exists yet, nothing is removed.
            var schemas = Schema.ListSchemas();
            var schema = schemas?.Where(x => Equals(x.SchemaName, SchemaName))
                .FirstOrDefault();
            if (schema != null)
            {
                MultiCompanyExtensibleStorageHelper<SetsSetting>.Remove(CompanyGuid, document.ProjectInformation, schema,
                    SCHEMA_WORKSETMANAGER_FIELDNAME, out _, out _);
            }
        }



        /// <summary>
        /// Returns null when no schemas are registered or none carries SchemaName.
        /// </summary>
        public static Schema GetSchemaByName()
        {
            Schema schema = null;
            var schemas = Schema.ListSchemas();
            if ((schemas != null ? schemas.Count() : 0) > 0)
            {
                schema = schemas.Where(x => x.SchemaName == SchemaName)?.FirstOrDefault();
            }

            return schema;
        }
        /// <summary>
        /// Creates the Workset Manager Schema
        /// </summary>
        private static Schema CreateWorksetManagerIdentifierSchema()
        {

            // The schema GUID, application GUID and name come from resources, so each call
            // describes the same schema.
            var builder
                = new SchemaBuilder(new Guid(Resources.WorksetManagerSchema_SchemaGUID));
            builder.SetApplicationGUID(new Guid(Resources.WorksetManagerSchema_ApplicationGUID));
            // Both read and write access are limited to the vendor, which is why a vendor id is
            // set on the builder.
            builder.SetReadAccessLevel(AccessLevel.Vendor);
            builder.SetWriteAccessLevel(AccessLevel.Vendor);
            builder.SetVendorId(Resources.MappingCookieSchema_VendorId);
            // This is the only field in the schema; its name is the field name passed to the
            // helper's Get, Set and Remove calls.
            builder.AddSimpleField(SCHEMA_WORKSETMANAGER_FIELDNAME, typeof(string))
                .SetDocumentation(FieldBuilderDocumentation);
            builder.SetSchemaName(SchemaName);

            return builder.Finish();

        }
        #endregion

    }
}
