/*
 * Two centerline symbol choices, None 0 and Centerline 1, with plain rather than localized
 * Description labels.
 */
using System.ComponentModel;

namespace Soap.Models.Enums;

public enum CenterlineSymbolType
{
    [Description("None")]
    None = 0,

    [Description("Centerline")]
    Centerline = 1,
}
