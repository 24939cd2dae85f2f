/*
 * Reads, writes and removes an element's protection record, kept as one string field in Revit
 * extensible storage and filed per company through MultiCompanyExtensibleStorageHelper. Every
 * operation rebuilds the same schema first and then passes the current company id, the element and
 * the field name to that helper. Clearing removes one protection setting at a time: the record is
 * rewritten while the other setting remains, and deleted once both are gone.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.ProtectedFamilies
{
    public class ProtectedElementExtensibleStorageHelper
    {
        /// <summary>
        /// Name of the single string field. It is used both when the schema is built and on every
        /// get, set and remove call, so the two uses must match.
        /// </summary>
        private static string SCHEMA_PROTECTEDFAMILYINFO_FIELD_NAME = "ElementProtectionInfo";

        /// <summary>
        /// Read again on every call. It is null when no license info is loaded, and that null is
        /// passed on to the multi-company helper unchanged.
        /// </summary>
        private static string CompanyGuid => SoapApplication.LicenseInfo?.CompanyId;

        public static GuardianPropertyContract.ProtectedElementExtensibleData GetFamilyProtectionInfo(Element selectedElement)
        {
            var schema = CreateProtectedFamilyInfoSchema();
            return MultiCompanyExtensibleStorageHelper<GuardianPropertyContract.ProtectedElementExtensibleData>.Get(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTEDFAMILYINFO_FIELD_NAME, out var field, out var _);
        }

        /// <summary>
        /// Writes with both protection flags set to true. Any exception from the write is caught
        /// here and not passed on to the caller.
        /// </summary>
        public static void SetProtectedFamilyInfoObject_familyProtection_withTransaction(Element selectedElement, GuardianPropertyContract.ProtectedElementExtensibleData extensibleData)
        {
            try
            {
                SetProtectedFamilyInfoObject(selectedElement, extensibleData, true, true);
            }
            catch
            {
            }
        }

        public static Entity SetProtectedFamilyInfoObject(Element selectedElement, GuardianPropertyContract.ProtectedElementExtensibleData extensibleData, bool forFamilyEditingProtection, bool forFamilyMirrorProtection)
        {
            Entity entity;

            // Uses the first non-null source: the given data, then the record already stored, then
            // a new one. The two flags only matter in the last case. For example, with non-null
            // extensibleData, (false, true) still stores extensibleData unchanged.
            var zoneInfoObject = extensibleData ?? GetFamilyProtectionInfo(selectedElement) ?? GuardianPropertyContract.ProtectedElementExtensibleData.Create(selectedElement, forFamilyEditingProtection, forFamilyMirrorProtection);
            SetEntityOfProtectedElementInfoObject(selectedElement, zoneInfoObject, out var field, out entity);
            return entity;
        }

        private static void SetEntityOfProtectedElementInfoObject(Element selectedElement, GuardianPropertyContract.ProtectedElementExtensibleData infoObject, out Field field, out Entity entity)
        {
            Schema schema = CreateProtectedFamilyInfoSchema();
            MultiCompanyExtensibleStorageHelper<GuardianPropertyContract.ProtectedElementExtensibleData>.Set(CompanyGuid, infoObject, selectedElement, schema, SCHEMA_PROTECTEDFAMILYINFO_FIELD_NAME, out field, out entity);
        }

        public static void ClearProtectedElementInfoFromDocument(Document document, Element selectedElement, bool forMirrorProtection)
        {
            var infoObject = GetFamilyProtectionInfo(selectedElement);
            if (infoObject != null)
            {
                // Mirror protection is being cleared and no family setting exists, or the reverse.
                // Either way nothing would be left, so the whole entry is removed.
                if ((forMirrorProtection && infoObject.FamilyProtectionSetting == null) || (!forMirrorProtection && infoObject.MirrorProtectionSetting == null))
                {
                    ClearProtectedElementInfoFromDocument(document, selectedElement);
                }
                else
                {
                    if (forMirrorProtection)
                        infoObject.MirrorProtectionSetting = null!;
                    else
                        infoObject.FamilyProtectionSetting = null!;

                    SetProtectedFamilyInfoObject(selectedElement, infoObject, forMirrorProtection, !forMirrorProtection);
                }
            }
        }

        private static void ClearProtectedElementInfoFromDocument(Document document, Element selectedElement)
        {
            Schema schema = CreateProtectedFamilyInfoSchema();

            if (selectedElement != null)
            {
                MultiCompanyExtensibleStorageHelper<GuardianPropertyContract.ProtectedElementExtensibleData>.Remove(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTEDFAMILYINFO_FIELD_NAME, out var field, out var entity);
            }
        }

        /// <summary>
        /// Built again on every call from the same resource GUID and field definition, so readers
        /// and writers here all agree on one layout.
        /// </summary>
        private static Schema CreateProtectedFamilyInfoSchema()
        {
            SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid(Soap.Properties.Resources.ProtectedElementInfoSchema_SchemaGuid));
            schemaBuilder.SetApplicationGUID(new Guid("3074ce58-1a40-4ba4-aabd-7b82b1048ad2"));
            // set access level
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            // set vendor
            schemaBuilder.SetVendorId(Soap.Properties.Resources.MappingCookieSchema_VendorId);
            schemaBuilder.AddSimpleField(SCHEMA_PROTECTEDFAMILYINFO_FIELD_NAME, typeof(string)).SetDocumentation("Element protection");
            // name the schema
            schemaBuilder.SetSchemaName("ElementProtectionExtensibleInfo");
            // create the schema
            return schemaBuilder.Finish();
        }
    }
}
