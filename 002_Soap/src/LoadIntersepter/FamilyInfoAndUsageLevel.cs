/*
 * Adapts a family's relation overview into a list box item, with an applied flag and a related
 * property item, searchable by the element's data description.
 */
using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.RevitKnowledgebase;

namespace Soap.LoadIntersepter
{
    public class FamilyInfoAndUsageLevel : IEnhancedListBoxItem
    {
        public RelationOverview FamilyRelationOverview { get; set; }

        public bool IsApplied { get; set; }
        public string SearchCaption {
            get
            {
                // Needs FamilyRelationOverview and its ElementInfo set before reading.
                return this.FamilyRelationOverview.ElementInfo.DataDescription;
            } }
        public Soap.GuardianPropertyContract.IPropertyItem RelatedEntity { get; set; }
    }


}
