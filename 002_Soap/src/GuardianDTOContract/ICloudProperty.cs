/*
 * Defines the contract for a cloud-stored property as interfaces made entirely of read-write
 * properties, plus one asynchronous preview-image call. ICloudProperty is the root: it carries
 * identifiers as ints and GUID strings, an IPropertyBasicInfo record, a list of parameters, and
 * one slot for each kind of detail object. The detail interfaces nest further: fill patterns hold
 * grids, line styles hold a line pattern, and view filters hold rule sets that can nest
 * recursively. No behaviour or shared state is declared beyond the image call, so each implementer
 * decides how members are filled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Soap.GuardianDTOContract
{
    public interface ICloudProperty
    {
        int PropertyType { get; set; }
        int? GuardianDisplayUnitSystem { get; set; }
        int WorkspaceId { get; set; }
        string DuplicateSetId { get; set; }
        int EntityDBOwnerCompanyId { get; set; }
        string CloudPropertyGuid { get; set; }
        string WorkspaceGuid { get; set; }
        string CompanyLicenseGuid { get; set; }
        IPropertyBasicInfo PropertyBasicInfo { get; set; }
        /// <summary>
        /// These detail slots sit side by side, and nothing in the contract ties them to
        /// PropertyType, so slots that a given property does not use may be null.
        /// </summary>
        IFillPatternPropertyDetails FillPatternDetails { get; set; }
        ILineStylePropertyDetails LineStyleDetails { get; set; }
        ILinePatternPropertyDetails LinePatternDetails { get; set; }
        IViewFilterPropertyDetails ViewFilterDetails { get; set; }
        ISystemFamilyTypeDetails SystemFamilyTypeDetails { get; set; }

        IList<IGuardianParameter> ParameterCollection { get; set; }


        /// <summary>
        /// Both size arguments default to null when omitted, and the bitmap arrives through a Task
        /// that callers await; how a null width or height is resolved is left to the
        /// implementation.
        /// </summary>
        Task<Bitmap> GetPropertyPreviewImage(int? imageWidth = null, int? imageHeight = null);
    }




    public interface IGuardianParameter
    {
        int? RevitDisplayUnit { get; set; }
        int? ID { get; set; }
        string Name { get; set; }
        /// <summary>
        /// A value can be held as a long, a double or a string, and all three are nullable, so the
        /// contract allows a parameter to carry none, one or several of them.
        /// </summary>
        long? LongValue { get; set; }
        double? DoubleValue { get; set; }
        string StringValue { get; set; }
        int? AssociatedPropertyType { get; set; }
        string AssociatedPropertyGuid { get; set; }
        int? GroupType { get; set; }
        int? ParameterStorageType { get; set; }
        string SpecTypeIdString { get; set; }
        string UnitTypeIdString { get; set; }
        IFormatOptionInfo FormatOptionDetails { get; set; }
        IList<IDimensionEqualityFormula> DimensionEqualityFormulaDetails { get; set; }
        IOrdinateDimensionSetting OrdinateDimensionSettingDetails { get; set; }
    }





    public interface IOrdinateDimensionSetting
    {
        int? TextOrientation { get; set; }
        int? TextPosition { get; set; }
        int? OriginVisibility { get; set; }
        string OriginTickMarkGuid { get; set; }
        int? DimensionLineStyle { get; set; }
        double? LengthSegment { get; set; }
    }

    public interface IFormatOptionInfo
    {
        string SpecTypeIdStringValue { get; set; }
        string UnitTypeIdString { get; set; }
        string SymbolTypeIdString { get; set; }
        int? Rounding { get; set; }
        double? Accuracy { get; set; }
        bool? UseDefault { get; set; }
        bool? SuppressTrailingZero { get; set; }
        bool? SuppressLeadingZero { get; set; }
        bool? UsePlusPrefix { get; set; }
        bool? UseDigitGrouping { get; set; }
        bool? SuppressSpace { get; set; }
    }

    public interface IDimensionEqualityFormula
    {
        int? LabelTypeId { get; set; }
        int? LeadingSpace { get; set; }
        int? Order { get; set; }
        string Prefix { get; set; }
        string Suffix { get; set; }
        FormatOptionInfo FormatOptionDetails { get; set; }
    }

    public interface ILinePatternPropertyDetails
    {
        IList<ILinePatternSegment> PatternSegments { get; set; }
        string Unit { get; set; }
    }

    public interface ILinePatternSegment
    {
        double SegmentLength { get; set; }
        int? SegmentType { get; set; }
    }

    /// <summary>
    /// Unlike most contracts here, these members are non-nullable value types, so a missing value
    /// cannot be told apart from a real one: unset members read as zero or false.
    /// </summary>
    public interface IFillPatternPropertyDetails
    {
        IList<IFillGrid> FillGrids { get; set; }
        double FillPatternLengthPerArea { get; set; }
        double FillPatternLinesPerLength { get; set; }
        double FillPatternStrokesPerArea { get; set; }
        int FillPatternType { get; set; }
        int GridCount { get; set; }
        int HostOrientation { get; set; }
        bool IsSolidFill { get; set; }
        string Unit { get; set; }
    }

    public interface IFillGrid
    {
        double FillGridAngle { get; set; }
        double FillGridOffset { get; set; }
        IUVOrigin FillGridOrigin { get; set; }
        IList<double> FillGridSegments { get; set; }
        double FillGridShift { get; set; }
        bool IsValidObject { get; set; }
    }

    public interface ILineStylePropertyDetails
    {

        int? LineWeight { get; set; }
        int? LineColor { get; set; }
        string LinePatternName { get; set; }
        string LinePatternCloudPropertyGuid { get; set; }
        int? BuiltInCategoryId { get; set; }
        IGuardianCategory ParentCategory { get; set; }
        /// <summary>
        /// This exposes both a pattern name with its cloud GUID and a full
        /// ILinePatternPropertyDetails, so a line style can reference a pattern or embed one.
        /// </summary>
        ILinePatternPropertyDetails LinePattern { get; set; }
    }



    public interface IViewFilterPropertyDetails
    {
        IList<IGuardianCategory> Categories { get; set; }
        IGuardianFilterRuleSet FilterRuleSet { get; set; }
    }

    public interface IGuardianFilterRuleSet
    {
        int? FilterRuleSetType { get; set; }
        IList<IGuardianFilterRule> FilterRules { get; set; }
        /// <summary>
        /// This list refers back to the same type, so rule sets form a tree of any depth, and code
        /// that walks it must recurse or keep its own stack.
        /// </summary>
        IList<IGuardianFilterRuleSet> FilterRuleSets { get; set; }
    }

    public interface IGuardianFilterRule
    {
        int? CategoryID { get; set; }
        int? ParameterID { get; set; }
        string ParameterName { get; set; }
        int? ConditionOperator { get; set; }
        string Value { get; set; }
        int? FilterRuleType { get; set; }

    }

    public interface ISystemFamilyTypeDetails
    {
        int? SystemFamilyKind { get; set; }
        string SystemFamilyName { get; set; }
        IGuardianCategory Category { get; set; }
    }

    public interface IGuardianCategory
    {
        int? CategoryId { get; set; }
        string CategoryName { get; set; }
        int? CategoryType { get; set; }
    }



    public interface IPropertyBasicInfo
    {
        string PropertyName { get; set; }
        bool IsPreviewImageGenerated { get; set; }
        bool IsDeleted { get; set; }
        string RevitVersion { get; set; }
        string CreatedBy { get; set; }
        /// <summary>
        /// CreatedDateUtc and ModifiedDateUtc are plain DateTime rather than nullable, so an unset
        /// timestamp reads as DateTime.MinValue.
        /// </summary>
        DateTime CreatedDateUtc { get; set; }
        string ModifedBy { get; set; }
        DateTime ModifiedDateUtc { get; set; }
    }
}
