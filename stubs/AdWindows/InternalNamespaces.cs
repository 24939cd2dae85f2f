// Stand-in for two namespaces of Revit's AdWindows.dll that 002 names in using lines only
// (Autodesk.Internal.Windows, Autodesk.Internal.InfoCenter): each holds one empty internal type so
// that the namespace exists.
namespace Autodesk.Internal.Windows
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.Internal.InfoCenter
{
    internal static class NamespaceMarker
    {
    }
}
