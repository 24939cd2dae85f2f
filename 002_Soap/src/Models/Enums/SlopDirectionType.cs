/*
 * Up or Down, pinned to 0 and 1, with LocalizedDescription keys.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum SlopDirectionType
    {
        [LocalizedDescription("SlopDirectionType_Up")]
        Up = 0,
        [LocalizedDescription("SlopDirectionType_Down")]
        Down = 1
    }
}
