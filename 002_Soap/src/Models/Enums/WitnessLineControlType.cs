using Soap.Mapping;

namespace Soap.Models.Enums
{
    /// <summary>
    /// The attribute is written with a "Mapping." qualifier but refers to the same
    /// LocalizedDescription type as the plain form used elsewhere.
    /// </summary>
    public enum WitnessLineControlType
    { 
        [Mapping.LocalizedDescription("WitnessLineControlType_GaptoElement")]
        GapToElement = 0,
        [Mapping.LocalizedDescription("WitnessLineControlType_FixedtoDimensionLine")]
        FixedToDimensionLine = 1
    }
}
