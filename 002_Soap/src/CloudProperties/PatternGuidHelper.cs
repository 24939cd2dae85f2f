using System;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.Revit.Applications;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Link-GUID writing shared by the fill and line pattern helpers, as SystemFamilyTypeHelper
    /// does for types: the GUID is cleared from every other element of the same class in the
    /// current workspace first, so one cloud property tags at most one pattern.
    /// </summary>
    public static class PatternGuidHelper
    {
        internal static void SetCloudPropertyGuid<T>(Document document, Element element, Tuple<CloudProperty, string> cloudPropertyTuple) where T : Element
        {
            var currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
            RemoveGuidIfExistsInAnyElements<T>(document, cloudPropertyTuple?.Item1?.CloudPropertyGuid, currentWorkspaceGuid);
            if (!string.IsNullOrWhiteSpace(cloudPropertyTuple?.Item2))
                RemoveGuidIfExistsInAnyElements<T>(document, cloudPropertyTuple.Item2, currentWorkspaceGuid);
            // A non-blank Item2 takes precedence over the property's own identifier.
            if (!string.IsNullOrEmpty(cloudPropertyTuple?.Item1?.CloudPropertyGuid))
            {
                var cloudPropGuid = string.IsNullOrWhiteSpace(cloudPropertyTuple.Item2) ? cloudPropertyTuple.Item1.CloudPropertyGuid : cloudPropertyTuple.Item2;
                RevitExtensibleStorageHelper.SetMultiCloudProperties(element, cloudPropGuid, currentWorkspaceGuid);
            }
        }

        private static void RemoveGuidIfExistsInAnyElements<T>(Document document, string cloudPropertyGuid, string currentWorkspaceGuid) where T : Element
        {
            if (string.IsNullOrEmpty(cloudPropertyGuid)) return;
            foreach (var element in new FilteredElementCollector(document).OfClass(typeof(T)).ToElements().ToList())
            {
                if (string.Equals(RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(element, currentWorkspaceGuid), cloudPropertyGuid))
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(element, currentWorkspaceGuid);
            }
        }
    }
}
