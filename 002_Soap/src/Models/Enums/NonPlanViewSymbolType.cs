/*
 * Lists the symbol placements None, Both, Top and Bottom with fixed values 0 to 3, each tagged
 * with a LocalizedDescription resource key.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum NonPlanViewSymbolType
    {
        [LocalizedDescription("NonPlanViewSymbolType_None")]
        None = 0,
        [LocalizedDescription("NonPlanViewSymbolType_Both")]
        Both = 1,
        [LocalizedDescription("NonPlanViewSymbolType_Top")]
        Top = 2,
        [LocalizedDescription("NonPlanViewSymbolType_Bottom")]
        Bottom = 3
    }
}
