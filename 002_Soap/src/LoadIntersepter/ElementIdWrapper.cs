using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using System;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Identifies a property item either by its Revit ElementId (elements and categories) or by
    /// the GUID of its cloud property. Two wrappers are the same when they hold the same id.
    /// </summary>
    [Serializable]
    public class ElementIdWrapper : IPropertyIdWrapper
    {
        public ElementIdWrapper(ElementId elementId)
        {
            ElementId = elementId;
        }

        public ElementIdWrapper(string cloudPropertyGuid)
        {
            CloudPropertyGuid = cloudPropertyGuid;
        }

        public ElementId ElementId { get; set; }

        public long ElementIdInt => ElementId?.GetIdValue() ?? -1;

        public string CloudPropertyGuid { get; set; }

        public object GetConcreteId()
        {
            return ElementId != null ? ElementId : CloudPropertyGuid;
        }

        public static bool AreSame(IPropertyIdWrapper one, IPropertyIdWrapper two)
        {
            if (one == null || two == null)
                return one == null && two == null;

            if (one.ElementId != null || two.ElementId != null)
                return one.ElementIdInt == two.ElementIdInt && one.ElementId != null && two.ElementId != null;

            return string.Equals(one.CloudPropertyGuid, two.CloudPropertyGuid);
        }

        public override bool Equals(object obj)
        {
            return obj is IPropertyIdWrapper other && AreSame(this, other);
        }

        public override int GetHashCode()
        {
            return ElementId != null ? ElementIdInt.GetHashCode() : (CloudPropertyGuid?.GetHashCode() ?? 0);
        }

    }
}
