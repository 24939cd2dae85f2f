/*
 * Equality and hashing for RelatedElementInfo in hash-based collections: equality defers to
 * RelatedElementInfo.AreEqual, and hashing uses the Revit id when a Revit object exists, else the
 * composite caption.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Soap.RevitKnowledgebase
{
    public class RelatedElementInfoEqualityComparer : IEqualityComparer<RelatedElementInfo>
    {
        public static RelatedElementInfoEqualityComparer Instance { get; set; } = new RelatedElementInfoEqualityComparer();

        public bool Equals(RelatedElementInfo x, RelatedElementInfo y)
        {
            // Either side null, even both, gives false.
            if (x == null || y == null) return false;

            return RelatedElementInfo.AreEqual(x, y);
        }

        public int GetHashCode(RelatedElementInfo obj)
        {
            if (obj == null) return -1;

            if (obj.RevitObject != null)
            {
                var id = obj.RevitObject.ElementOrCategoryIdInt;
                // Offsets the id's hash by 11 * 17 = 187.
                return ((11 * 17) + id.GetHashCode());
            }
            else
            {
                // Hashing may change obj: with an empty DataDescription, DetermineCaption(true)
                // runs before CompositeCaption is read.
                if (string.IsNullOrEmpty(obj.DataDescription)) obj.DetermineCaption(true);
                return (obj.CompositeCaption).GetHashCode();
            }
        }
    }
}
