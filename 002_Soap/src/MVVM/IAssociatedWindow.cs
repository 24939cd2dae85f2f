/*
 * Same shape as IAssociatedView, but returns a WPF Window, which may be null.
 */
using System.Windows;

namespace Soap.MVVM;

public interface IAssociatedWindow
{
    object? DataContext { get; set; }
    Window? GetWindow();
}
