/*
 * Reads, writes and removes one string field of extensible storage on a Revit element, always
 * passing the licence's company id, the schema and the field name to
 * MultiCompanyExtensibleStorageHelper. Every public method rebuilds the schema through
 * CreateProtectedViewTemplateInfoSchema with the same fixed GUIDs and field name, so reads, writes
 * and removals all address one schema definition. When writing, the data comes from the supplied
 * object, or else from what is already stored, or else from a new object created from the element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Utils;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.GuardianPropertyContract;

namespace Soap.ProtectedViewTemplates
{
    /// <summary>
    /// Klass som exponerar API metoder för hantering av Extensible Storage mer specifikt för ViewTemplateProtectioninformationen knuten till ett ViewTemplateElement.
    /// </summary>
    public class ProtectedViewTemplateExtensibleStorageHelper
    {
        /// <summary>
        /// Try get Company Guid from LicenseInfo
        /// </summary>
        private static string CompanyGuid
        {
            get
            {
                // Null when no licence info is loaded; the value is passed on unchanged to every
                // storage call.
                return SoapApplication.LicenseInfo?.CompanyId;
            }
        }

        /// <summary>
        /// Names the single string field both in the schema definition and in every Get, Set and
        /// Remove call, so the two must stay identical.
        /// </summary>
        static string SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME = "ViewTemplateProtectionInfo";

        /// <summary>
        /// Hämtar ett <see cref="ProtectedViewTemplateExtensibleData"/>-objekt från angiven ViewTemplateElement.
        /// </summary>
        public static ProtectedViewTemplateExtensibleData GetViewTemplateProtectionInfo(Element selectedElement)
        {
            var schema = CreateProtectedViewTemplateInfoSchema();
            // The field and entity out values are discarded; only the deserialized object is
            // returned.
            return MultiCompanyExtensibleStorageHelper<ProtectedViewTemplateExtensibleData>.Get(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out Field field, out Entity entity);
        }

        /// <summary>
        /// Any exception from the write, including a missing transaction, is passed on to the
        /// caller.
        /// </summary>
        public static void SetProtectedViewTemplateInfoObject_ViewTemplateProtection_withTransaction(Element selectedElement, ProtectedViewTemplateExtensibleData extensibleData)
        {
            try
            {
                SetProtectedViewTemplateInfoObject(selectedElement, extensibleData, true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Chooses the data to write in this order: the supplied object, then what is already
        /// stored on the element, then a new object from
        /// ProtectedViewTemplateExtensibleData.Create. It returns the entity produced by the write.
        /// </summary>
        public static Entity SetProtectedViewTemplateInfoObject(Element selectedElement, ProtectedViewTemplateExtensibleData extensibleData, bool forViewTemplateProtection)
        {
            ProtectedViewTemplateExtensibleData infoObject = extensibleData;
            if (infoObject == null)
            {
                infoObject = GetViewTemplateProtectionInfo(selectedElement);
            }

            if (infoObject == null)
            {
                infoObject = ProtectedViewTemplateExtensibleData.Create(selectedElement);
            }

            SetEntityOfProtectedViewTemplateInfoObject(selectedElement, infoObject, out Field field, out Entity entity);
            return entity;
        }

        private static void SetEntityOfProtectedViewTemplateInfoObject(Element selectedElement, ProtectedViewTemplateExtensibleData infoObject, out Field field, out Entity entity)
        {
            var schema = CreateProtectedViewTemplateInfoSchema();
            MultiCompanyExtensibleStorageHelper<ProtectedViewTemplateExtensibleData>.Set(CompanyGuid, infoObject, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out field, out entity);
        }

        /// <summary>
        /// Remove <see cref="ProtectedViewTemplateExtensibleData"/> object from given Element's Extensible storage.
        /// </summary>
        public static void ClearProtectedViewTemplateInfoFromDocument(Document document, Element selectedElement)
        {
            // A null element returns without building the schema or touching storage.
            if (selectedElement == null)
            {
                return;
            }

            var schema = CreateProtectedViewTemplateInfoSchema();
            MultiCompanyExtensibleStorageHelper<ProtectedViewTemplateExtensibleData>.Remove(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out _, out _);
        }

        private static Schema CreateProtectedViewTemplateInfoSchema()
        {
            // Both GUIDs are fixed, so each call describes the same schema and application as
            // earlier calls.
            var schemaBuilder = new SchemaBuilder(new Guid("B664E571-E63A-4963-8BED-9B237C6FE056"));
            schemaBuilder.SetApplicationGUID(new Guid("3074ce58-1a40-4ba4-aabd-7b82b1048ad2"));
            // Public access lets any add-in read and write entities of this schema.
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetVendorId(Resources.MappingCookieSchema_VendorId);

            schemaBuilder.AddSimpleField(SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, typeof(string)).SetDocumentation("ViewTemplate protection");
            schemaBuilder.SetSchemaName("ViewTemplateProtectionExtensibleInfo");

            return schemaBuilder.Finish();
        }
    }
}
