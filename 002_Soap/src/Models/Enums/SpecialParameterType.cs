/*
 * Special parameter kinds, numbered by order from None at 0.
 */
namespace Soap.Models.Enums
{
    public enum SpecialParameterType
    {
        None,
        FormatOption,
        DimensionEqualityFormula,
        Ordinates
    }
}
