using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;

namespace Soap.LoadIntersepter.InterseptedElements
{
    public static class DoesMappingNeedFamilyTraversalExtensions
    {
        /// <summary>
        /// Mapping must walk the families when a mapped entity (of those the predicate keeps)
        /// still has its element in the document, since families may use that element.
        /// </summary>
        public static bool DoesMappingNeedFamilyTraversalGeneric(this IEnumerable<IPropertyItem> entitiesToProcess, Document document,
                                                                 Func<IPropertyItem, bool> customEntityFilterPredicate = null)
        {
            return entitiesToProcess?.Any(x => x.IsMapped && (customEntityFilterPredicate?.Invoke(x) ?? true)
                                               && x.GetRevitElementOrCategory(document) != null) == true;
        }
    }
}
