/*
 * Host window with a settable minimum width and access to its WPF Window.
 */
using System.Windows;

namespace Soap.ProjectCleanup
{
    public interface IRelatedElementHostWindow
    {
        double WindowMinWidth { get; set; }
        Window GetWindow();
    }
}
