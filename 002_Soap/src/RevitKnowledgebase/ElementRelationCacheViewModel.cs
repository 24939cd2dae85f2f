using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Lists what an element relation store holds: one row per cached element, with its users
    /// and the elements it uses.
    /// </summary>
    public class ElementRelationCacheViewModel : NotifyPropertyBase
    {
        public ElementRelationCacheViewModel(ElementRelationInfoStore elementRelationStore)
        {
            ElementRelationStore = elementRelationStore;
            Overviews = elementRelationStore?.CachedElementInfo
                .Select(x => elementRelationStore.GetRelationOverview(x))
                .Where(x => x != null)
                .OrderBy(x => x.ElementInfo?.PropertyTypeCaption).ThenBy(x => x.ElementInfo?.CompositeCaption)
                .ToList() ?? new List<RelationOverview>();
        }

        public ElementRelationInfoStore ElementRelationStore { get; }

        public IAssociatedWindow AssociatedWindow { get; set; }

        public List<RelationOverview> Overviews { get; }

        private RelationOverview _selectedOverview;
        public RelationOverview SelectedOverview
        {
            get => _selectedOverview;
            set => SetProperty(ref _selectedOverview, value);
        }
    }
}
