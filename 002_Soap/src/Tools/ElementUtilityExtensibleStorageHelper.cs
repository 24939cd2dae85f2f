/*
 * Reads, writes and removes one extensible-storage entry per Revit element that holds
 * ElementUtilityExtensibleData. Every read, write and removal builds the schema again through
 * CreateElementUtilityInfoSchema and passes it to MultiCompanyExtensibleStorageHelper, together
 * with the single field name and CompanyGuid. SetViewportType is the main writer. It reads the
 * current data, checks that the requested type belongs to the "Viewport" family, stamps the user
 * name and UTC time, and writes the data back. Clearing either drops only the viewport setting and
 * rewrites the entry, or removes the whole entry.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.Tools
{
    public static class ElementUtilityExtensibleStorageHelper
    {
        /// <summary>
        /// The only field in the schema. The same string is also passed to every storage call, so
        /// the schema and those calls must agree on it.
        /// </summary>
        private static string SCHEMA_ELEMENT_UTILITY_FIELD_NAME = "ElementUtilityInfo";
        /// <summary>
        /// Null when LicenseInfo is null. The value is passed unchanged to every storage call.
        /// </summary>
        private static string CompanyGuid => SoapApplication.LicenseInfo?.CompanyId;

        public static ElementUtilityExtensibleData GetElementUtilityInfo(this Element selectedElement)
        {
            var pfiDocumentSchema = CreateElementUtilityInfoSchema();
            return GetElementUtilityInfo(selectedElement, pfiDocumentSchema);
        }

        /// <summary>
        /// Both out values are discarded, so callers see only the returned object, which they
        /// handle as possibly null.
        /// </summary>
        private static ElementUtilityExtensibleData GetElementUtilityInfo(Element selectedElement, Schema pfiDocumentSchema)
        {
            return MultiCompanyExtensibleStorageHelper<ElementUtilityExtensibleData>.Get(CompanyGuid, selectedElement, pfiDocumentSchema, SCHEMA_ELEMENT_UTILITY_FIELD_NAME, out _, out _);
        }

        /// <summary>
        /// Passes true so that, when nothing is stored yet, the data created is for a viewport
        /// selection setting.
        /// </summary>
        public static void SetElementUtilityInfoObject_viewportSelection_withTransaction(Document document, Element selectedElement, ElementUtilityExtensibleData extensibleData)
        {
            try
            {
                SetElementUtilityInfoObject(selectedElement, extensibleData, true);
            }
            catch
            {
            }
        }

        public static bool SetViewportType(Element viewFamilyType, ElementId viewportTypeIdToSet)
        {
            if (viewFamilyType != null)
            {
                var extensibleData = GetElementUtilityInfo(viewFamilyType);

                // An element that already holds a stored viewport id can be changed here, and an
                // element with no stored setting gets new data created below.
                if (extensibleData?.ViewportSelectionSetting?.ViewportTypeId != null || extensibleData?.ViewportSelectionSetting == null)
                {
                    var currentViewportTypeId = extensibleData?.ViewportSelectionSetting?.ViewportTypeId;
                    var viewportTypeIdToSetLongValueOrDefault = viewportTypeIdToSet?.GetIdValue();
                    // Compares the stored long value with the requested one. For example, if 123
                    // is stored and 123 is requested, nothing is written and the method returns
                    // false.
                    if (currentViewportTypeId != viewportTypeIdToSetLongValueOrDefault)
                    {
                        var elementType = viewFamilyType.Document.GetElement(viewportTypeIdToSet) as ElementType;
                        // The comparison is ordinal and case-sensitive. A type from any other
                        // family falls through to return false.
                        if (elementType != null && string.Equals(elementType.FamilyName, "Viewport"))
                        {
                            if (extensibleData?.ViewportSelectionSetting == null)
                                extensibleData = ElementUtilityExtensibleData.Create(viewFamilyType, true);

                            // These assignments rely on Create(..., true) giving a non-null
                            // ViewportSelectionSetting.
                            extensibleData.ViewportSelectionSetting.ViewportTypeId = elementType.Id.GetIdValue();
                            extensibleData.ViewportSelectionSetting.Username = SoapApplication.LicenseInfo.UserName;
                            extensibleData.ViewportSelectionSetting.LastModifiedDateUTC = DateTime.UtcNow;
                            SetElementUtilityInfoObject(viewFamilyType, extensibleData, true);
                            return true;
                        }
                    }
                }
            }

            // Reached for a null element, an unchanged id, a non-Viewport type, or a stored
            // setting whose ViewportTypeId is null.
            return false;
        }

        public static void SetElementUtilityInfoObject(Element selectedElement, ElementUtilityExtensibleData extensibleData, bool forViewportSelectionSetting)
        {
            var pfiDocumentSchema = CreateElementUtilityInfoSchema();
            // The data is resolved in order: the argument, then the stored data, then newly
            // created data. Passing null therefore rewrites what is stored, or writes fresh data.
            extensibleData ??= GetElementUtilityInfo(selectedElement, pfiDocumentSchema);

            extensibleData ??= ElementUtilityExtensibleData.Create(selectedElement, forViewportSelectionSetting);

            SetEntityOfElementInfoObject(selectedElement, extensibleData);
        }

        private static void SetEntityOfElementInfoObject(Element selectedElement, ElementUtilityExtensibleData infoObject)
        {
            var pfiDocumentSchema = CreateElementUtilityInfoSchema();

            MultiCompanyExtensibleStorageHelper<ElementUtilityExtensibleData>.Set(CompanyGuid, infoObject, selectedElement, pfiDocumentSchema, SCHEMA_ELEMENT_UTILITY_FIELD_NAME, out _, out _);
        }

        public static void ClearElementUtilityInfoFromDocument(Document document, Element selectedElement, bool forViewportSelectionSetting)
        {
            var extensibleData = GetElementUtilityInfo(selectedElement);
            if (extensibleData != null)
            {
                // When asked to clear a viewport setting that does not exist, the whole entry is
                // removed instead of being rewritten.
                if (forViewportSelectionSetting && extensibleData.ViewportSelectionSetting == null)
                {
                    ClearElementUtilityInfoFromDocument(document, selectedElement);
                    return;
                }

                // With forViewportSelectionSetting false, nothing is changed, and the data is
                // written back exactly as it was read.
                if (forViewportSelectionSetting)
                {
                    extensibleData.ViewportSelectionSetting = null;
                }

                SetElementUtilityInfoObject(selectedElement, extensibleData, forViewportSelectionSetting);
            }
        }

        private static void ClearElementUtilityInfoFromDocument(Document document, Element selectedElement)
        {
            var pfiDocumentSchema = CreateElementUtilityInfoSchema();
            if (selectedElement != null)
            {
                MultiCompanyExtensibleStorageHelper<ElementUtilityExtensibleData>.Remove(CompanyGuid, selectedElement, pfiDocumentSchema, SCHEMA_ELEMENT_UTILITY_FIELD_NAME, out _, out _);
            }
        }

        /// <summary>
        /// The schema comes from fixed GUIDs and has public read and write access. Its one string
        /// field holds the data.
        /// </summary>
        private static Schema CreateElementUtilityInfoSchema()
        {
            var builder = new SchemaBuilder(new Guid("a8daddd7-8447-4323-b64e-7c54c5fd5f60"));
            builder.SetApplicationGUID(new Guid("0181cc19-6954-4719-9562-7631f9f1fa5f"));
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetVendorId(Resources.MappingCookieSchema_VendorId);
            builder.AddSimpleField(SCHEMA_ELEMENT_UTILITY_FIELD_NAME, typeof(String)).SetDocumentation("Element Utility");
            builder.SetSchemaName("ElementUtilityExtensibleInfo");
            return builder.Finish();
        }
    }
}
