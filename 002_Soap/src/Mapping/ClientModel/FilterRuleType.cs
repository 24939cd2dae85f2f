/*
 * Value kind a filter rule compares: string, integer, double or element id.
 */
namespace Soap.Mapping.ClientModel;

public enum FilterRuleType
{
    FilterStringRule,
    FilterIntegerRule,
    FilterDoubleRule,
    FilterElementIdRule,
}
