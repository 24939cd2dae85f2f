/*
 * How a set of filter rules combines; Description attributes carry the display text.
 */
using System.ComponentModel;

namespace Soap.Mapping.ClientModel;

public enum FilterRuleSetType
{
    [Description("AND (All rules must be true)")]
    LogicalAnd,
    [Description("OR (Any rule may be true)")]
    LogicalOr
};
