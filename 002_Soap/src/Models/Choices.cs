/*
 * Two display enums: arrow styles carrying localized description keys, and custom tab kinds.
 */
using Soap.Models.Enums;

namespace Soap.Models;

/// <summary>
/// Values are explicit and out of order: 0, 3 and 7 to 12, with nothing at 1, 2 or 4 to 6, so
/// sorting by value differs from declared order.
/// </summary>
public enum ArrowStyleType
{
    [LocalizedDescription("ArrowStyleType_Diagonal")]
    Diagonal = 0,
    [LocalizedDescription("ArrowStyleType_Arrow")]
    Arrow = 8,
    [LocalizedDescription("ArrowStyleType_Heavyendtickmark")]
    HeavyEndTickMark = 7,
    [LocalizedDescription("ArrowStyleType_Dot")]
    Dot = 3,
    [LocalizedDescription("ArrowStyleType_Elevationtarget")]
    ElevationTarget = 11,
    [LocalizedDescription("ArrowStyleType_Datumtriangle")]
    DatumTriangle = 9,
    [LocalizedDescription("ArrowStyleType_Box")]
    Box = 10,
    [LocalizedDescription("ArrowStyleType_Loop")]
    Loop = 12,
}

public enum CustomTabType
{
    Project,
    Template,

    /// <summary>The standard tab of projects.</summary>
    Standard = Project,
}
