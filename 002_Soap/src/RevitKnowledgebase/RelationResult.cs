using Autodesk.Revit.DB;
using Soap.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A relation seen from one of its ends: RelatedElementInfo is the other end, the used element
    /// when the result lists what an element uses, else the user.
    /// </summary>
    [Serializable]
    public class RelationResult : IGroupableItem
    {
        public RelationResult(RelationshipTuple relationTuple, bool relatedIsUsed)
        {
            RelationTuple = relationTuple;
            RelatedIsUsed = relatedIsUsed;
        }

        public RelationshipTuple RelationTuple { get; }

        public bool RelatedIsUsed { get; }

        public RelatedElementInfo RelatedElementInfo => RelatedIsUsed ? RelationTuple?.Used : RelationTuple?.User;

        public RelationDetail RelationDetail => RelationTuple?.RelationDetail;

        public string GroupDescription => RelatedElementInfo?.GroupDescription;

        public string DataDescription => RelatedElementInfo?.DataDescription;

        public static List<GroupedFlatWrapper<RelationResult>> CreateFlatList(List<RelationResult> relationResults)
        {
            return GroupedFlatWrapper<RelationResult>.CreateFlatList(relationResults);
        }

        /// <summary>
        /// The ids of the elements behind the selected rows (group caption rows and categories
        /// have none), to be shown in the project.
        /// </summary>
        public static IEnumerable<ElementId> FilterGroupedFlatWrapperForInstances(IEnumerable<GroupedFlatWrapper<RelationResult>> selectedItems)
        {
            return selectedItems?
                .Select(x => x?.Data?.RelatedElementInfo?.RevitObject)
                .Where(x => x != null && x.IsElement && x.IsValidObject)
                .Select(x => x.Element.Id)
                .Distinct();
        }

        public static bool AreThereFilterGroupedFlatWrapperForInstances(IEnumerable<GroupedFlatWrapper<RelationResult>> selectedItems)
        {
            return FilterGroupedFlatWrapperForInstances(selectedItems)?.Any() == true;
        }
    }
}
