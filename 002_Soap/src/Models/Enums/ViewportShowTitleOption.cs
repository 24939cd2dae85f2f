/*
 * Three title options with explicit values declared in reverse, so No is 0 and
 * WhenMultipleViewports is 2 whatever the declaration order.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum ViewportShowTitleOption
    {
        [LocalizedDescription("ViewportShowTitleOption_WhenMultipleViewports")]
        WhenMultipleViewports = 2,
        [LocalizedDescription("ViewportShowTitleOption_Yes")]
        Yes = 1,
        [LocalizedDescription("ViewportShowTitleOption_No")]
        No = 0
    }
}
