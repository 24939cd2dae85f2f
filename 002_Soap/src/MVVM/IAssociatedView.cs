/*
 * Exposes a view object and its settable, nullable data context.
 */
namespace Soap.MVVM;

public interface IAssociatedView
{
    object? DataContext { get; set; }
    object GetView();
}
