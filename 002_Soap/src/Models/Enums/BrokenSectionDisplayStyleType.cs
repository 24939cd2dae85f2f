/*
 * Broken section display styles, Gapped 0 and Continuous 1, labelled through localized description
 * keys.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum BrokenSectionDisplayStyleType
{
    [LocalizedDescription("BrokenSectionDisplayStyleType_Gapped")]
    Gapped = 0,

    [LocalizedDescription("BrokenSectionDisplayStyleType_Continuous")]
    Continuous = 1,
}
