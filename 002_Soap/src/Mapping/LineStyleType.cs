/*
 * Two line style kinds, Cut as 0 and Projection as 1.
 */
namespace Soap.Mapping;

public enum LineStyleType
{
    Cut,
    Projection,
}
