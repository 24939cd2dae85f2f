/*
 * Two ordinate text positions, pinned to 0 and 1 so stored values stay stable.
 */
namespace Soap.Models.Enums
{
    public enum OrdinateTextPositionType
    {
        EndOfWitnessLine = 0,
        NextToWitnessLine = 1,
    }
}
