/*
 * Reads, writes and removes type protection data on a Revit element through extensible storage,
 * with each operation delegated to MultiCompanyExtensibleStorageHelper under the company id of the
 * current license. Every call rebuilds the same schema, which has one string field and a fixed
 * GUID, and passes it with the field name so the helper can find that company's entry. Writing
 * chooses its data in this order: the object passed in, then what is already stored, then a newly
 * created object. Writes and removals change the document, so Revit needs an open transaction
 * around them.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.GuardianPropertyContract;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.ProtectedTypes;

public class ProtectedTypeExtensibleStorageHelper
{
    // Entity Info
    private static string CompanyGuid => SoapApplication.LicenseInfo?.CompanyId;

    /// <summary>
    /// The same name is the schema's only field and the field argument of every helper call, so the
    /// two must stay identical.
    /// </summary>
    private static string SCHEMA_PROTECTEDTYPEINFO_FIELD_NAME = "TypeProtectionInfo";

    /// <summary>
    /// The field and entity outputs are discarded; a null result lets the fallback chain in
    /// SetProtectedTypeInfoObject move on to creating new data.
    /// </summary>
    public static ProtectedTypeExtensibleData GetTypeProtectionInfo(Element selectedElement) =>
                MultiCompanyExtensibleStorageHelper<ProtectedTypeExtensibleData>.Get(CompanyGuid,
                                                          selectedElement,
                                                        CreateProtectedTypeInfoSchema(),
                                                        SCHEMA_PROTECTEDTYPEINFO_FIELD_NAME,
                                                        out _,
                                                        out _);



    /// <summary>
    /// Any exception from the write, including a missing transaction, is passed on to the caller.
    /// </summary>
    public static void SetProtectedTypeInfoObject_TypeProtection_withTransaction(Element selectedElement, ProtectedTypeExtensibleData extensibleData)
    {
        try
        {
            SetProtectedTypeInfoObject(selectedElement, extensibleData, true);
        }
        catch
        {
            throw;
        }
    }

    public static Entity SetProtectedTypeInfoObject(Element selectedElement, ProtectedTypeExtensibleData extensibleData, bool forTypeProtection)
    {
        Entity entity;
        // For example, calling with null on an element that already has data writes the stored
        // data back unchanged, while an element without data gets a fresh object from Create.
        var data = extensibleData ?? GetTypeProtectionInfo(selectedElement) ?? ProtectedTypeExtensibleData.Create(selectedElement);

        // The field output is dropped here; only the entity reaches the caller.
        SetEntityOfProtectedTypeInfoObject(selectedElement, data, out _, out entity);

        return entity;
    }

    private static void SetEntityOfProtectedTypeInfoObject(Element selectedElement,
                                                        ProtectedTypeExtensibleData infoObject,
                                                        out Field field,
                                                        out Entity entity)
    {
        // The schema is built again on each write, in the same way as for reads and removals.
        var schema = CreateProtectedTypeInfoSchema();

        MultiCompanyExtensibleStorageHelper<ProtectedTypeExtensibleData>.Set(CompanyGuid,
                                                                             infoObject,
                                                                             selectedElement,
                                                        schema,
                                                        SCHEMA_PROTECTEDTYPEINFO_FIELD_NAME, out field,
                                                        out entity);
    }


    public static void ClearProtectedTypeInfoFromDocument(Document document, Element selectedElement)
    {
        // A null element makes this a no-op, with no exception.
        if (selectedElement != null)
        {
            var schema = CreateProtectedTypeInfoSchema();

            MultiCompanyExtensibleStorageHelper<ProtectedTypeExtensibleData>.Remove(CompanyGuid,
                                                                                    selectedElement,
                                                                                    schema,
                                                                                    SCHEMA_PROTECTEDTYPEINFO_FIELD_NAME,
                                 out _,
                                out _);
        }
    }


    /// <summary>
    /// Create a new schema for storing type protection information in the extensible storage
    /// </summary>
    private static Schema CreateProtectedTypeInfoSchema()
    {
        // Revit identifies the schema by this GUID, so it must stay fixed for data written earlier
        // to remain readable.
        var schemaBuilder = new SchemaBuilder(new Guid("C9DCCD81-554E-43BC-99D4-4C14DDCAF54A"));
        schemaBuilder.SetApplicationGUID(new Guid("3074ce58-1a40-4ba4-aabd-7b82b1048ad2"));
        // With Application access, only an add-in whose application id matches the GUID set above
        // can read or write entities of this schema.
        schemaBuilder.SetReadAccessLevel(AccessLevel.Application);
        schemaBuilder.SetWriteAccessLevel(AccessLevel.Application);
        schemaBuilder.SetVendorId(Resources.MappingCookieSchema_VendorId);

        schemaBuilder.AddSimpleField(SCHEMA_PROTECTEDTYPEINFO_FIELD_NAME, typeof(string)).SetDocumentation("Type protection");
        schemaBuilder.SetSchemaName("TypeProtectionExtensibleInfo");

        return schemaBuilder.Finish();
    }


}
