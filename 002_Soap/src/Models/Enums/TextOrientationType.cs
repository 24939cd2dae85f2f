/*
 * Horizontal is 0 and Vertical is 1, each tagged with a LocalizedDescription key for lookup.
 */
#region Namespaces

using Soap.Mapping;

#endregion

namespace Soap.Models.Enums
{
    public enum TextOrientationType
    {
        [LocalizedDescription("TextOrientationType_Horizontal")]
        Horizontal = 0,

        [LocalizedDescription("TextOrientationType_Vertical")]
        Vertical = 1
    }
}
