/*
 * Three alternate-units placements, None 0, Right 1 and Below 2, each labelled through a localized
 * description key.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum AlternateUnitsType
{
    [LocalizedDescription("AlternateUnitsType_None")]
    None = 0,

    [LocalizedDescription("AlternateUnitsType_Right")]
    Right = 1,

    [LocalizedDescription("AlternateUnitsType_Below")]
    Below = 2,
}
