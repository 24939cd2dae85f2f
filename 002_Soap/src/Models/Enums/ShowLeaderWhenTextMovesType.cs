/*
 * Two leader display rules with LocalizedDescription keys; values are implicit, so AwayFromOrigin
 * is 0.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum ShowLeaderWhenTextMovesType
    {
        [LocalizedDescription("ShowLeaderWhenTextMovesType_AwayFromOrigin")]
        AwayFromOrigin,
        [LocalizedDescription("ShowLeaderWhenTextMovesType_BeyondWitnessLines")]
        BeyondWitnessLines
    }
}
