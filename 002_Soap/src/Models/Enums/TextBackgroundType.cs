/*
 * Opaque is 0 and Transparent is 1, each tagged with a LocalizedDescription key.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum TextBackgroundType
    {
        [LocalizedDescription("TextBackgroundType_Opaque")]
        Opaque = 0,
        [LocalizedDescription("TextBackgroundType_Transparent")]
        Transparent = 1
    }
}
