/*
 * Gives the ordinate dimension line styles None, Continuous and Segmented fixed values 0 to 2,
 * each tagged with a LocalizedDescription key.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum OrdinateDimensionLineStyleType
    {
        [LocalizedDescription("OrdinateDimensionLineStyleType_None")]
        None = 0,
        [LocalizedDescription("OrdinateDimensionLineStyleType_Continuous")]
        Continuous = 1,
        [LocalizedDescription("OrdinateDimensionLineStyleType_Segmented")]
        Segmented = 2
    }
}
