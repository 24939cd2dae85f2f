namespace Soap.GuardianPropertyContract
{
    using Soap.Models;

    /// <summary>
    /// Identity of a property. Each field has a long name and a short alias, and the two are
    /// expected to carry the same value.
    /// </summary>
    public interface IPropertyIdentity
    {
        long? CategoryId { get; set; }

        int? CategoryTypeCode { get; set; }

        /// <summary>
        /// Alias of CategoryId.
        /// </summary>
        long? CatId { get; set; }

        /// <summary>
        /// Alias of CategoryTypeCode.
        /// </summary>
        int? CTyCD { get; set; }

        /// <summary>
        /// Alias of ElementClassName.
        /// </summary>
        string ECNm { get; set; }

        /// <summary>
        /// A strange but important situation arises for static properties.
        /// Static properties have no class in Soap.
        /// 
        /// We still set ECNm to ItemName, just to comply with the usual 
        /// idenifiers equality check procedures.
        /// </summary>
        string ElementClassName { get; set; }

        long? FamilyCategoryId { get; set; }

        string FamilyCategoryName { get; set; }

        /// <summary>
        /// FCatID and FCatNm are aliases of the FamilyCategory fields.
        /// </summary>
        long? FCatID { get; set; }

        string FCatNm { get; set; }

        int? FillPatternTypeCode { get; set; }

        string FillPatternTypeName { get; set; }

        /// <summary>
        /// FPTCD and FPTNm are aliases of the FillPatternType fields.
        /// </summary>
        int? FPTCD { get; set; }

        string FPTNm { get; set; }

        /// <summary>
        /// Alias of ItemName.
        /// </summary>
        string INm { get; set; }

        string ItemName { get; set; }

        int? ItemTypeCode { get; set; }

        /// <summary>
        /// Alias of ItemTypeCode.
        /// </summary>
        int? ITyCD { get; set; }

        string ParentName { get; set; }

        /// <summary>
        /// Alias of ParentName.
        /// </summary>
        string PNm { get; set; }

        int? PropertyType { get; set; }

        string PropertyTypeName { get; }

        /// <summary>
        /// Alias of PropertyType.
        /// </summary>
        int? PT { get; set; }

        /// <summary>
        /// For property types whose Names are unique, this GuidValue
        /// will be the simplest way to identify remote properties
        /// </summary>
        string GuidValue { get; }

        /// <summary>
        /// Converts this identity to the PropertyIdentifier used by the mapping calls.
        /// </summary>
        PropertyIdentifier AsPropertyIdentifier();
    }
}
