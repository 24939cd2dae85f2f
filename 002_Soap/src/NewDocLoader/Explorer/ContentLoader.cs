using System.Collections.Generic;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.PropertyRepresentation;
using Soap.VisualHierarchy;
using MelreNix.Model;

namespace Soap.NewDocLoader.Explorer
{
    /// <summary>
    /// Root of a project document's property tree: one group per property type, each a direct
    /// child of this root. Operations across all groups run through the root behavior.
    /// </summary>
    public class ContentLoader : SoapNonElementItemBase, IPropertyTreeRoot
    {
        private readonly StandardPropertyTreeRootBehavior _rootBehavior;

        public ContentLoader(string caption, PropertyExplorerContext context)
        {
            Caption = caption;
            Context = context;
            Dependencies = new System.Collections.ObjectModel.ObservableCollection<IPropertyBaseItem>();
            _rootBehavior = new StandardPropertyTreeRootBehavior(this);
            CreateGroups(context);
            EnsureAllDependencies();
        }

        /// <summary>
        /// Creates the project-side group of every property type.
        /// </summary>
        protected virtual void CreateGroups(PropertyExplorerContext context)
        {
            ExternalFamiliesGroupItem = new SoapExternalFamiliesGroupItem(context);
            SystemFamilyTypesGroupItem = new SoapSystemFamilyTypesGroupItem(context);
            SharedParameters = new SoapSharedParametersGroupItem(context);
            Materials = new SoapMaterialsGroupItem(context);
            LinePatterns = new SoapLinePatternsGroupItem(context);
            FillPatterns = new SoapFillPatternsGroupItem(context);
            ViewTemplates = new SoapViewTemplateGroupItem(context);
            ViewFilters = new SoapViewFilterGroupItem(context);
            LoadClassifications = new SoapLoadClassificationGroupItem(context);
            Subcategories = new SoapSubcategoriesGroupItem(context);
            LineStyles = new SoapLineStyleGroupItem(context);
        }

        public override string Name => Caption;

        public IConcretePropertyTypeGroupItem ExternalFamiliesGroupItem { get; set; }
        public IConcretePropertyTypeGroupItem FillPatterns { get; set; }
        public IConcretePropertyTypeGroupItem LinePatterns { get; set; }
        public IConcretePropertyTypeGroupItem LineStyles { get; set; }
        public IConcretePropertyTypeGroupItem Materials { get; set; }
        public IConcretePropertyTypeGroupItem Others { get; set; }
        public IConcretePropertyTypeGroupItem SharedParameters { get; set; }
        public IConcretePropertyTypeGroupItem ProjectParameters { get; set; }
        public IConcretePropertyTypeGroupItem Subcategories { get; set; }
        public IConcretePropertyTypeGroupItem SystemFamilyTypesGroupItem { get; set; }
        public IConcretePropertyTypeGroupItem ViewFilters { get; set; }
        public IConcretePropertyTypeGroupItem LoadClassifications { get; set; }
        public IConcretePropertyTypeGroupItem ViewTemplates { get; set; }

        public PropertyDisplayContext PropertyDisplayContext { get; set; }

        public bool HasItems => _rootBehavior.HasItems;
        public bool HasItemsExceptOthers => _rootBehavior.HasItemsExceptOthers;
        public bool HasTransitiveMapping => _rootBehavior.HasTransitiveMapping;
        public bool HasCleanupMapping => _rootBehavior.HasCleanupMapping;

        public override bool CanMappingBeRemoved => false;
        public override bool IsCleanupMapping => false;
        public override bool CanBeMappedForCleanup() => false;
        public override bool CanBeMappedForTransitive() => false;

        /// <summary>
        /// Groups keep the fixed order they were added in.
        /// </summary>
        public override void OrderDependencies()
        {
        }

        public void ApplyMapping(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, bool reassessAllElementsForRename)
            => _rootBehavior.ApplyMapping(entityMappingWorkingSet, ignorePrevMappingContainer, reassessAllElementsForRename);

        public void EnsureAllDependencies() => _rootBehavior.EnsureAllDependencies();

        /// <summary>
        /// Element ids of mapped items and of their duplicates.
        /// </summary>
        public IEnumerable<long> GetMappedSourceAndDestId()
        {
            var mapped = GetAllPropertyGroupItems().SelectMany(x => x.GetFlatListOfElementEntities()).Where(x => x.IsMapped).ToList();
            return mapped.Select(x => x.UPI?.ElementIdWrapper?.ElementIdInt ?? -1)
                .Concat(mapped.Where(x => x.DuplicateElementIds != null).SelectMany(x => x.DuplicateElementIds).OfType<LoadIntersepter.ElementIdWrapper>().Select(x => x.ElementIdInt))
                .Where(x => x != -1).Distinct();
        }

        /// <summary>
        /// Cloud property guids of mapped items and of their duplicates.
        /// </summary>
        public IEnumerable<string> GetMappedSourceAndDestGuid()
        {
            var mapped = GetAllPropertyGroupItems().SelectMany(x => x.GetFlatListOfElementEntities()).Where(x => x.IsMapped).ToList();
            return mapped.Select(x => x.GetCloudPropertyUniqueId())
                .Concat(mapped.Where(x => x.DuplicateElementIds != null).SelectMany(x => x.DuplicateElementIds).Select(x => x?.CloudPropertyGuid))
                .Where(x => !string.IsNullOrEmpty(x)).Distinct();
        }

        public bool IsEntityDestinationToAnyMapping(PropertyIdentifier propertyIdentifier) => _rootBehavior.IsEntityDestinationToAnyMapping(propertyIdentifier);

        public List<System.Tuple<IPropertyItem, bool>> MarkItemsForHardUse_all(PropertyExplorerUISettings uiSettings, IEnumerable<IPropertyItem> limitedList)
            => _rootBehavior.MarkItemsForHardUse_all(uiSettings, limitedList);

        public void MarkItemsForHardUse_quick(PropertyExplorerUISettings uiSettings, bool incomingOnly) => _rootBehavior.MarkItemsForHardUse_quick(uiSettings, incomingOnly);

        public void ReassessRenameCandidates(List<IPropertyItem> renameCandidates, List<IPropertyBaseItem> forSubset)
            => _rootBehavior.ReassessRenameCandidates(renameCandidates, forSubset);

        public void RemoveEmptyDependencies() => _rootBehavior.RemoveEmptyDependencies();

        public void SetAllUnmappedToCleanupMapping(GuardianPropertyManager gpm, bool oneTimeMapping = true) => _rootBehavior.SetAllUnmappedToCleanupMapping(gpm, oneTimeMapping);

        public void EmptyAllDependenciesExceptSystemTypes() => _rootBehavior.EmptyAllDependenciesExceptSystemTypes();

        /// <summary>
        /// Every group the root holds, whether or not it sits in the tree at the moment.
        /// </summary>
        public IEnumerable<IPropertyTypeGroupItem> GetAllPropertyGroupItems()
        {
            return new IPropertyTypeGroupItem[]
            {
                ExternalFamiliesGroupItem, SystemFamilyTypesGroupItem, SharedParameters, ProjectParameters, Materials, LinePatterns,
                FillPatterns, ViewTemplates, ViewFilters, LoadClassifications, Subcategories, LineStyles, Others
            }.Where(x => x != null);
        }

        public IPropertyTypeGroupItem GetPropertyGroupItemsByType(PropertyType propertyType)
        {
            return GetAllPropertyGroupItems().FirstOrDefault(x => x.PropertyType == propertyType);
        }

        /// <summary>
        /// The item goes to the group of its own property type; an item without a type, or of a
        /// type with no group, is refused.
        /// </summary>
        public bool AppendToTree(IPropertyItem childItem)
        {
            if (childItem?.PropertyType == null)
            {
                return false;
            }

            var group = GetPropertyGroupItemsByType(childItem.PropertyType.Value);
            if (group == null)
            {
                return false;
            }

            // A group emptied earlier may have been dropped from the tree; it is put back first.
            EnsureAllDependencies();
            return group.Append(childItem);
        }

        public void HandlePropertiesRemoved(List<IPropertyItem> propertyItems)
        {
            foreach (var propertyItem in propertyItems ?? new List<IPropertyItem>())
            {
                if (propertyItem?.PropertyType != null)
                {
                    GetPropertyGroupItemsByType(propertyItem.PropertyType.Value)?.RemoveEntity(propertyItem);
                }
            }
        }
    }

    /// <summary>
    /// Root of the cloud document's property tree. Property types that have no cloud group get a
    /// placeholder group that holds nothing.
    /// </summary>
    public class CloudPropertyTreeRoot : ContentLoader
    {
        public CloudPropertyTreeRoot(string caption, PropertyExplorerContext context) : base(caption, context)
        {
        }

        protected override void CreateGroups(PropertyExplorerContext context)
        {
            FillPatterns = new CloudProperties.Models.CloudFillPatternsGroupItem(context);
            LinePatterns = new CloudProperties.Models.CloudLinePatternsGroupItem(context);
            LineStyles = new CloudProperties.Models.CloudLineStylesGroupItem(context);
            SharedParameters = new CloudProperties.Models.CloudSharedParametersGroupItem(context);
            ViewFilters = new CloudProperties.Models.CloudViewFiltersGroupItem(context);
            SystemFamilyTypesGroupItem = new CloudProperties.Models.CloudSystemFamilyTypeGroupItem(context);
            ExternalFamiliesGroupItem = new CloudProperties.Models.CloudPlaceholderGroupItem(context);
            Materials = new CloudProperties.Models.CloudPlaceholderGroupItem(context);
            Subcategories = new CloudProperties.Models.CloudPlaceholderGroupItem(context);
            ViewTemplates = new CloudProperties.Models.CloudPlaceholderGroupItem(context);
            LoadClassifications = new CloudProperties.Models.CloudPlaceholderGroupItem(context);
        }
    }
}
