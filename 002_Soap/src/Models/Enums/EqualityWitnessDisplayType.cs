/*
 * Equality witness display modes, TickAndLine 0, TickOnly 1 and Hide 2; the description keys write
 * the first two as TickandLine and Tickonly.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum EqualityWitnessDisplayType
{
    [LocalizedDescription("EqualityWitnessDisplayType_TickandLine")]
    TickAndLine = 0,

    [LocalizedDescription("EqualityWitnessDisplayType_Tickonly")]
    TickOnly = 1,

    [LocalizedDescription("EqualityWitnessDisplayType_Hide")]
    Hide = 2,
}
