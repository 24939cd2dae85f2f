/*
 * Dimension string types; None is 0 and, unlike Continuous, Baseline and Ordinate, carries no
 * LocalizedDescription attribute.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum DimensionStringType
{
    None = 0,

    [LocalizedDescription("DimensionStringType_Continuous")]
    Continuous = 1,

    [LocalizedDescription("DimensionStringType_Baseline")]
    Baseline = 2,

    [LocalizedDescription("DimensionStringType_Ordinate")]
    Ordinate = 3,
}
