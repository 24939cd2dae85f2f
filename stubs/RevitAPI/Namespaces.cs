// Stands in for Revit's API (RevitAPI.dll): namespaces the add-in's files import without using any of their types.
// A namespace exists only through a type in it, so each holds one internal marker.
namespace Autodesk.Revit.DB.Analysis { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Visual { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Lighting { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.IFC { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.ExternalService { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.DirectContext3D { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.DB.Structure.StructuralSections { internal static class NamespaceMarker { } }
namespace Autodesk.Revit.Creation { internal static class NamespaceMarker { } }
