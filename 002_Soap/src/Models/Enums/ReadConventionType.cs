/*
 * Lists five reading conventions with fixed values 0 to 4 and LocalizedDescription keys, so a
 * stored number such as 3 always maps back to LeftThenUp even if members are reordered.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum ReadConventionType
    {
        [LocalizedDescription("ReadConventionType_Horizontal")]
        Horizontal = 0,
        [LocalizedDescription("ReadConventionType_UpthenLeft")]
        UpThenLeft = 1,
        [LocalizedDescription("ReadConventionType_UpthenRight")]
        UpThenRight = 2,
        [LocalizedDescription("ReadConventionType_LeftthenUp")]
        LeftThenUp = 3,
        [LocalizedDescription("ReadConventionType_RightthenUp")]
        RightThenUp = 4,
    }
}
