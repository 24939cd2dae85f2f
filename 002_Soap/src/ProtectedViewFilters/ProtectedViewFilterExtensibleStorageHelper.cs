/*
 * Reads, writes and removes a per-company record of view filter protection data stored on a Revit
 * element through extensible storage. Each public method rebuilds the same schema and passes it,
 * with the license's company id and the single string field name, to the generic multi-company
 * helper, so get, set and remove all address the same stored slot. The company id is read from the
 * license info on each call and is null when no license info is loaded.
 */
using System;
using Soap.Properties;
using Soap.Revit.Applications;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.GuardianPropertyContract;
using Soap.Utils;

namespace Soap.ProtectedViewFilters
{
    public class ProtectedViewFilterExtensibleStorageHelper
    {
        /// <summary>
        /// Evaluated on every access rather than cached, so a change of license info applies from
        /// the next call on.
        /// </summary>
        private static string CompanyGuid => SoapApplication.LicenseInfo?.CompanyId;
        private static string SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME = "ViewFilterProtectionInfo";

        public static ProtectedViewFilterExtensibleData GetViewFilterProtectionInfo(Element selectedElement)
        {
            Schema schema = CreateProtectedViewFilterInfoSchema();
            return MultiCompanyExtensibleStorageHelper<ProtectedViewFilterExtensibleData>.Get(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out _, out _);
        }

        public static void SetProtectedViewFilterInfoObject_ViewFilterProtection_withTransaction(Element selectedElement,
            ProtectedViewFilterExtensibleData extensibleData)
        {
            // Any failure here, including a missing transaction, is passed on to the caller.
            try
            {
                // Passes true for the flag and discards the returned entity.
                SetProtectedViewFilterInfoObject(selectedElement, extensibleData, true);
            }
            catch
            {
                throw;
            }
        }

        public static Entity SetProtectedViewFilterInfoObject(Element selectedElement, ProtectedViewFilterExtensibleData extensibleData,
            bool forViewFilterProtection)
        {
            Entity entity;
            // Falls back first to the record already stored on the element, then to a fresh object
            // from Create, so a null argument on an element with no stored record still writes a
            // new record.
            ProtectedViewFilterExtensibleData infoObject = extensibleData ?? GetViewFilterProtectionInfo(selectedElement);
            if (infoObject == null)
                infoObject = ProtectedViewFilterExtensibleData.Create(selectedElement);

            SetEntityOfProtectedViewFilterInfoObject(selectedElement, infoObject, out _, out entity);
            return entity;
        }

        private static void SetEntityOfProtectedViewFilterInfoObject(Element selectedElement, ProtectedViewFilterExtensibleData infoObject, out Field field, out Entity entity)
        {
            Schema schema = CreateProtectedViewFilterInfoSchema();
            MultiCompanyExtensibleStorageHelper<ProtectedViewFilterExtensibleData>.Set(CompanyGuid, infoObject, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out field, out entity);
        }

        public static void ClearProtectedViewFilterInfoFromDocument(Document document, Element selectedElement)
        {
            // A null element makes this a no-op.
            if (selectedElement != null)
            {
                Schema schema = CreateProtectedViewFilterInfoSchema();
                MultiCompanyExtensibleStorageHelper<ProtectedViewFilterExtensibleData>.Remove(CompanyGuid, selectedElement, schema, SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, out _, out _);
            }
        }

        /// <summary>
        /// Read and write access are both at vendor level, so only code under the matching vendor
        /// id can use the entities. The schema GUID must stay the same, because Revit finds stored
        /// entities by that GUID.
        /// </summary>
        private static Schema CreateProtectedViewFilterInfoSchema()
        {
            SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid("8C86047B-78A1-4A81-B794-735B573E0762"));
            schemaBuilder.SetApplicationGUID(new Guid("3074ce58-1a40-4ba4-aabd-7b82b1048ad2"));
            schemaBuilder.SetReadAccessLevel(AccessLevel.Vendor);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
            schemaBuilder.SetVendorId(Resources.MappingCookieSchema_VendorId);
            // This one string field holds the data, and its name is also the key given to the
            // multi-company helper for every get, set and remove.
            schemaBuilder.AddSimpleField(SCHEMA_PROTECTED_VIEW_TEMPLATE_INFO_FIELD_NAME, typeof(string)).SetDocumentation("ViewFilter protection");
            schemaBuilder.SetSchemaName("ViewFilterProtectionExtensibleInfo");

            return schemaBuilder.Finish();
        }
    }
}
