/*
 * Interior tick mark display modes, Dynamic 0 and AlwaysShow 1, with localized description keys.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum InteriorTickMarkDisplayType
{
    [LocalizedDescription("InteriorTickMarkDisplayType_Dynamic")]
    Dynamic = 0,

    [LocalizedDescription("InteriorTickMarkDisplayType_AlwaysShow")]
    AlwaysShow = 1,
}
