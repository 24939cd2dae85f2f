/*
 * Explicit values run from 1 to 6, so the default 0 matches no member.
 */
namespace Soap.Models;

public enum GuardianAssociatedPropertyType
{
    SystemFamilyType_Arrowhead = 1,
    LinePattern = 2,
    Other_Centerline = 3,
    Other_Symbol = 4,
    FillPattern = 5,
    Other_RasterImage = 6
}
