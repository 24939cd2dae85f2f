/*
 * Two ordinate text orientations, pinned to 0 and 1 so stored values stay stable.
 */
namespace Soap.Models.Enums
{
    public enum OrdinateTextOrientationType
    {
        ParallelToDimensionLine = 0,
        ParallelToWitnessLine = 1
    }
}
