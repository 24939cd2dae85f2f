/*
 * Center segment choices with explicit values; None is 1, not 0, so an unset field reads as
 * Continuous.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum CenterSegmentType
{
    [LocalizedDescription("CenterSegmentType_Continuous")]
    Continuous = 0,

    [LocalizedDescription("CenterSegmentType_None")]
    None = 1,

    [LocalizedDescription("CenterSegmentType_Custom")]
    Custom = 2,
}
