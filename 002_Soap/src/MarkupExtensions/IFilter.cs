/*
 * One predicate deciding whether an item passes, taking it as object.
 */
namespace Soap.MarkupExtensions;

public interface IFilter
{
    bool Filter(object item);
}
