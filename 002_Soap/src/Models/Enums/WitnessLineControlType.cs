/*
 * Two witness line modes pinned to 0 and 1, each with a LocalizedDescription key.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum WitnessLineControlType
    { 
        [LocalizedDescription("WitnessLineControlType_GaptoElement")]
        GapToElement = 0,
        [LocalizedDescription("WitnessLineControlType_FixedtoDimensionLine")]
        FixedToDimensionLine = 1
    }
}
