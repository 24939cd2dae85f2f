/*
 * Symbol placements pinned to 0 to 3; only the first three carry a LocalizedDescription key, so
 * CenterPoint has no such attribute.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum SymbolLocation
    {
        [LocalizedDescription("SymbolLocation_None")]
        None = 0,
        [LocalizedDescription("SymbolLocation_BeforeValue")]
        BeforeValue = 1,
        [LocalizedDescription("SymbolLocation_AfterValue")]
        AfterValue = 2,
        /// <summary>The symbol at the arc's center point.</summary>
        CenterPoint = 3
    }
}
