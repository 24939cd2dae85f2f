/*
 * Conditions a mapping rule can test, each with Description text for display, linked to
 * GenericEnumDescriptionTypeConverter by the attribute.
 */
using System.ComponentModel;

using Soap.MVVM.Converters;

namespace Soap.Mapping;

[TypeConverter(typeof(GenericEnumDescriptionTypeConverter))]
public enum ConditionType
{
    [Description("<None>")]
    None,
    [Description("Contains")]
    Contains,
    [Description("Does not contain")]
    DoesNotContain,
    [Description("Begins with")]
    BeginsWith,
    [Description("Does not begin with")]
    DoesNotBeginWith,
    [Description("Ends with")]
    EndsWith,
    /// <summary>
    /// Explicit 7 skips 6, since EndsWith is 5; the members after it run from 8 to 14, so no member
    /// has value 6.
    /// </summary>
    [Description("Does not end with")]
    DoesNotEndWith = 7,
    [Description("Is blank")]
    String_IsBlank,
    [Description("Is not blank")]
    String_IsNotBlank,
    [Description("Parameter")]
    Parameter,
    [Description("Category")]
    Category,
    [Description("File name")]
    FileName,
    [Description("Family")]
    Family,
    [Description("Family type")]
    FamilyType
};
