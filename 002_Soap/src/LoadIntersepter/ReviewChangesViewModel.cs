using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.RevitKnowledgebase;
using Soap.VisualHierarchy;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// The review of a project's pending changes before they are processed: the project's
    /// property tree, read-only, with the families the changes reach and the choice of how to save
    /// those families.
    /// </summary>
    public class ReviewChangesViewModel : ProcessableElementHostViewModel
    {
        private PropertyExplorerContext _context;
        private IEnumerable<FamilyInfoAndUsageLevel> _families;
        private bool _includeIndirectUsage;

        public ReviewChangesViewModel(PropertyExplorerContext context, ProcessingOptions processingOptions, List<IPropertyItem> limitedList)
            : base(context?.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument())
        {
            _context = context;
            ProcessingOptions = processingOptions;
            IsForIncoming = false;
            SelectedElements = new ObservableCollection<PropertyHierarchyItem>();
            AllEntitiesToCheckForUserFamilies = limitedList ?? GPM?.GetAllMappablePropertyTypeEntitites()?.Where(x => x.IsMapped).ToList();
        }

        public override bool IsForReviewChanges => true;

        public override string ContentLoaderTitle => Properties.Resources.ContentLoader_View_Title_ReviewChanges;

        public override PropertyExplorerContext GetSelectedContext() => _context;

        public override void SetSelectedContext(PropertyExplorerContext context) => _context = context;

        /// <summary>
        /// Whether families that use the changed properties only through other families are
        /// listed, and saved, too.
        /// </summary>
        public bool IncludeIndirectUsage
        {
            get => _includeIndirectUsage;
            set
            {
                if (_includeIndirectUsage == value) return;
                _includeIndirectUsage = value;
                _families = null;
                RefreshProperty(nameof(IncludeIndirectUsage));
                RefreshProperty(nameof(Families));
            }
        }

        public override bool AreDistinctiveNumberFamilies => Families?.Count() > 1;

        /// <summary>
        /// The families the reviewed changes reach; computed once per IncludeIndirectUsage choice.
        /// </summary>
        public override IEnumerable<FamilyInfoAndUsageLevel> GetFamilies()
        {
            if (_families == null && Context != null && AllEntitiesToCheckForUserFamilies != null)
            {
                _families = Context.ElementRelationStore?.GetFamiliesForMappedEntities(Context.DocumentEntityManager.DocumentWrapper.GetRevitDocument(),
                    Context.DocumentEntityManager, AllEntitiesToCheckForUserFamilies, IncludeIndirectUsage);
            }

            return _families;
        }

        public override Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction()
        {
            return StandardPropertyExplorerBehavior.GetSearchTextFilterFunction(SearchText, VisualTree?.DisplayContext?.AllowMappedParents == true);
        }

        /// <summary>
        /// Only the search text filters the review; without one every item is shown again.
        /// </summary>
        public override void FilterContent(bool clearContent = true)
        {
            if (string.IsNullOrEmpty(SearchText))
            {
                GPM?.ResetTemporaryVisiblity();
            }
            else
            {
                var filterFunction = GetSearchTextFilterFunction();
                GPM?.IsolateElementsTemporaryByFunc(filterFunction, filterFunction);
            }
        }
    }
}
