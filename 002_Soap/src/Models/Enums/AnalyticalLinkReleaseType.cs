/*
 * Two release states, Fixed 0 and Released 1, whose labels come from localized description keys.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum AnalyticalLinkReleaseType
{
    [LocalizedDescription("AnalyticalLinkReleaseType_Fixed")]
    Fixed = 0,

    [LocalizedDescription("AnalyticalLinkReleaseType_Released")]
    Released = 1,
}
