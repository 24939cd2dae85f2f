/*
 * None, NorthSouth and EastWest are pinned to 0, 1 and 2, and each carries a LocalizedDescription
 * key.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum TopBottomValueType
    {
        [LocalizedDescription("TopBottomValueType_None")]
        None = 0,
        [LocalizedDescription("TopBottomValueType_NorthSouth")]
        NorthSouth = 1,
        [LocalizedDescription("TopBottomValueType_EastWest")]
        EastWest = 2
    }
}
