/*
 * Three spot text locations pinned to 0 to 2; the InlineWithLeader key is the exact string with a
 * hyphen, and lookups must match it.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum SpotTextLocationType
    {
        [LocalizedDescription("SpotTextLocationType_AboveLeader")]
        AboveLeader = 0,
        [LocalizedDescription("SpotTextLocationType_BelowLeader")]
        BelowLeader = 1,
        [LocalizedDescription("SpotTextLocationType_In-linewithLeader")]
        InlineWithLeader = 2
    }
}
