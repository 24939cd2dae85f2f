/*
 * An abstract base for one category node in a property tree. Derived classes supply child
 * management, the flat list of entities, mapping application and cleanup ids. The base builds on
 * GetFlatListOfElementEntities to mark hard-used items, to pick entities whose mapping
 * destinations are missing from the document, to clear duplicate highlighting and to gather mapped
 * ids. Group items are found or created by caption, either under this node or under a given
 * parent. SecondaryCaption is computed lazily from PropertyType and cached.
 */
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    /// <summary>
    /// This is a base class for a category in the Property tree (like Sheets, Line Styles etc.)
    /// </summary>
    public abstract class CloudPropertyGroupItemBase : CloudGroupItem, IPropertyTypeGroupItem, IPropertyBaseItem
    {
        public abstract bool Append(IPropertyItem childItem);

        public abstract void Append(IEnumerable<IPropertyItem> interseptedEntities);

        public abstract void RemoveEntity(IPropertyItem propertyItem);

        public abstract void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems);

        /// <summary>
        /// Most of the base methods below go through this list, so it defines which entities they
        /// see.
        /// </summary>
        public abstract IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true);

        public abstract IList<Autodesk.Revit.DB.ElementId> GetElementIdsForCleanup(ProcessingResult processingResult);

        public abstract void RemoveEntities(IEnumerable<string> cloudPropertyGuidList);

        /// <summary>
        /// The category node is not itself a mappable entity, so it reports no mapping, no
        /// removable mapping and no cleanup mapping.
        /// </summary>
        public override bool CanMappingBeRemoved => false;

        public override bool IsCleanupMapping => false;

        /// <summary>
        /// Starts as an empty list; GetMappedSourceAndDestId appends its contents unchanged to the
        /// ids it returns.
        /// </summary>
        internal List<string> AllDestElementIdList { get => field; set => this.SetProperty(ref field, value); } = new List<string>();

        /// <summary>
        /// Reuses an existing group with the same caption when there is one. Otherwise it creates
        /// one and attaches it to the given parent, or to this node when the parent is null.
        /// hasLazyLoadedDependencies only takes effect on creation; an existing group keeps its own
        /// setting.
        /// </summary>
        protected virtual CloudGroupItem GetOrCreateGroupItem(string groupName, IPropertyBaseItem ParentGroupItem = null, bool hasLazyLoadedDependencies = false)
        {
            CloudGroupItem groupItem = GetGroupItem(groupName, ParentGroupItem);

            // Create if does not exists
            if (groupItem == null)
            {
                groupItem = new CloudGroupItem(groupName, hasLazyLoadedDependencies);
                if (ParentGroupItem != null)
                {
                    ParentGroupItem.AddDependency(groupItem);
                }
                else
                {
                    AddDependency(groupItem);
                }
            }

            return groupItem;
        }

        /// <summary>
        /// Searches only direct dependencies, not nested groups. Captions are compared with string
        /// ==, which is case-sensitive and ordinal. Returns null when nothing matches.
        /// </summary>
        protected virtual CloudGroupItem GetGroupItem(string groupName, IPropertyBaseItem ParentGroupItem = null)
        {
            if (ParentGroupItem != null)
            {
                return ParentGroupItem.Dependencies.OfType<CloudGroupItem>().Where(x => x.Caption == groupName).FirstOrDefault();
            }
            else
            {
                return Dependencies.OfType<CloudGroupItem>().Where(x => x.Caption == groupName).FirstOrDefault();
            }
        }

        private string _secondaryCaption = null;
        /// <summary>
        /// A null PropertyType yields string.Empty, which is cached. A type without a case here
        /// yields null, which is not cached, so the switch runs again on each get. Once a non-null
        /// value is cached, later changes to PropertyType do not update it.
        /// </summary>
        public string SecondaryCaption
        {
            get
            {
                if (_secondaryCaption == null)
                {
                    string retnVal = string.Empty;
                    if (PropertyType != null)
                    {
                        switch(PropertyType.Value)
                        {
                            case MelreNix.Model.PropertyType.FillPattern:
                                retnVal = Resources.ContentLoader_View_FillPatterns;
                                break;
                            case MelreNix.Model.PropertyType.LinePattern:
                                retnVal = Resources.ContentLoader_View_LinePatterns;
                                break;
                            case MelreNix.Model.PropertyType.LineStyle:
                                retnVal = Resources.ContentLoader_View_LineStyles;
                                break;
                            case MelreNix.Model.PropertyType.SystemFamily:
                                retnVal = Resources.ContentLoader_View_SystemFamilySecondaryCaption;
                                break;
                            case MelreNix.Model.PropertyType.ViewFilter:
                                retnVal = Resources.ContentLoader_View_ViewFilters;
                                break;
                            case MelreNix.Model.PropertyType.SharedParameter:
                                retnVal = Resources.ContentLoader_View_SharedParameters;
                                break;
                            default:
                                retnVal = null;
                                break;
                        }
                    }
                    _secondaryCaption = retnVal;
                }
                return _secondaryCaption;
            }
        }

        public override bool IsMapped => false;

        public override bool CanBeMappedForCleanup() => true;

        /// <summary>
        /// Only a group that is not hard-used can take a transitive mapping.
        /// </summary>
        public override bool CanBeMappedForTransitive()
        {
            return !IsHardUsed_CannotDelete;
        }

        public override void OrderDependencies()
        { }

        public void SetAllUnmappedPropertiesToCleanupMapping(GuardianPropertyManager gpm, Func<IPropertyItem, bool> itemPredicate, bool oneTimeMapping = true)
        {
        }

        /// <summary>
        /// This is an iterator: nothing is marked until the caller enumerates it. When Parent is
        /// not a CloudPropertyTreeRoot it yields nothing. Each yielded tuple pairs the marked item
        /// with what RemoveMappingOnToBeHardUsed returned just before marking, so the caller has
        /// the prior state.
        /// </summary>
        public virtual IEnumerable<Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            if (Parent is CloudPropertyTreeRoot)
            {
                if (limitedList == null)
                {
                    var items = GetFlatListOfElementEntities();
                    foreach (var item in items)
                    {
                        // A null usage count is treated as zero, so only items with at least one
                        // recorded use are marked.
                        if ((item.PropertyUsageCount ?? 0) > 0)
                        {
                            bool valueBeforeChanging = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item);
                            item.IsHardUsed_Rules = true;
                            yield return new Tuple<IPropertyItem, bool>(item, valueBeforeChanging);
                        }
                    }

                    // Children are re-sorted by CaptionSortValue only after every item has been
                    // yielded. A caller that stops enumerating early skips the sort. A limited
                    // list never triggers it.
                    foreach (var groupItem in Dependencies)
                    {
                        if (groupItem.Dependencies.Any())
                        {
                            groupItem.Dependencies = new ObservableCollection<IPropertyBaseItem>(groupItem.Dependencies.OrderBy(d => d.CaptionSortValue).ToList());
                        }
                    }
                }
                else
                {
                    // Only entries of the same PropertyType as this category are considered;
                    // others in the limited list are ignored.
                    var groupItems = limitedList.Where(x => x.PropertyType == PropertyType);

                    foreach (var groupItem in groupItems)
                    {
                        if (groupItem is IPropertyItem item)
                        {
                            if ((item.PropertyUsageCount ?? 0) > 0)
                            {
                                bool valueBeforeChanging = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item);
                                item.IsHardUsed_Rules = true;
                                yield return new Tuple<IPropertyItem, bool>(groupItem, valueBeforeChanging);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null propertyTypesToReassess means every type is reassessed. A non-null list without
        /// this category's type returns an empty list. Otherwise it returns one entity per distinct
        /// destination of a transitive, non-deleted mapping whose destination is no longer found in
        /// the document.
        /// </summary>
        public virtual List<IPropertyItem> GetEntitiesForMainDocumentLevelRenameAcrossBuckets(DocumentEntityManagerBase dem, List<PropertyType> propertyTypesToReassess)
        {
            IDocumentWrapper forDocument = dem.DocumentWrapper;
            var elementsToProcess = new List<IPropertyItem>();

            IEnumerable<IPropertyItem> usedInterseptedEntities = GetFlatListOfElementEntities();
            var customEntityFilterPredicate = usedInterseptedEntities;

            if (propertyTypesToReassess != null && !propertyTypesToReassess.Any(x => x == PropertyType))
            {
                return elementsToProcess;
            }

            var PIComparer = new PropertyIndentifierLogicalEqualityComparer();
            var mappedEntitiesUsed = customEntityFilterPredicate.Where(x => x.IsMapped && x.MappingContainer.IsTransitiveMapping && !x.MappingContainer.IsDeleted.GetValueOrDefault(false)).ToList();
            var allDestPropertyIdentifier = mappedEntitiesUsed.Select(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier).Distinct(PIComparer).ToList();
            // LineStyle passes its own type explicitly. Other types pass null, so the lookup falls
            // back to the identifier's own PropertyType. Names are matched case-sensitively.
            var destinationsThatDoesntExists = allDestPropertyIdentifier.Where(x => GetMatchingElementFromDocument(forDocument?.GetCloudDocument(), x, false, (int?)(PropertyType == MelreNix.Model.PropertyType.LineStyle ? PropertyType : null)) == null).ToList();
            var mappedEntities = mappedEntitiesUsed.Where(x => destinationsThatDoesntExists.Contains(x.MappingContainer?.MappingInfo.DestinationPropertyIdentifier, PIComparer));
            
            // Ordering by !IsRenamedByUser puts user-renamed entities first because false sorts
            // before true. Example: if entities A (not renamed) and B (renamed) both map to
            // missing destination X, B is chosen for X.
            foreach (var distinctDestProperty in mappedEntities.Select(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier).Distinct(PIComparer))
            {
                // check if cpmc matches + If not renamed - take the first one.
                var cpmc = mappedEntities
                    .Where(x => usedInterseptedEntities.Contains(x))
                    .OrderBy(x => !x.MappingContainer.MappingInfo.IsRenamedByUser)
                    .FirstOrDefault(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier.AreConceptuallyEqual(distinctDestProperty));
                // Falls back to the first entity for this destination without the containment
                // filter or the renamed preference.
                if (cpmc == null)
                {
                    cpmc = mappedEntities.FirstOrDefault(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier.AreConceptuallyEqual(distinctDestProperty));
                }
                if (cpmc != null)
                {
                    elementsToProcess.Add(cpmc);
                }
            }
            return elementsToProcess;
        }

        /// <summary>
        /// Compares sets by reference, so only the exact highlighted instance keeps its flag.
        /// Passing null clears every set. A set shared by several entities is simply cleared more
        /// than once.
        /// </summary>
        public void UnhighlightOtherDuplicateSets(DuplicatePropertyItemSet highlightedSet)
        {
            var flatListOfEntities = GetFlatListOfElementEntities().ToList();
            flatListOfEntities.ForEach(x =>
            {
                if (x.DuplicatePropertyItemSet != null && (object)x.DuplicatePropertyItemSet != highlightedSet)
                {
                    x.DuplicatePropertyItemSet.IsHighlighted = false;
                }
            });
        }

        public bool DoesMappingNeedFamilyTraversal(IEnumerable<IPropertyItem> entitiesToProcess, IDocumentWrapper forDocument, Func<IPropertyItem, bool> customEntityFilterPredicate = null)
        {
            return false;
        }


        /// <summary>
        /// The explicit propertyType, when given, overrides the identifier's type. Without one, the
        /// identifier's PropertyType must have a value, or .Value throws.
        /// </summary>
        public static object GetMatchingElementFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool ignoreCase, int? propertyType = null)
        {
            return document.GetMatchingElementFromDocument_ensure(propertyIdentifier.ItemName, ignoreCase, propertyType ?? propertyIdentifier.PropertyType.Value);
        }

        /// <summary>
        /// Returns at the first transitive mapping whose destination is conceptually equal to the
        /// identifier. A null MappingInfo or destination counts as no match.
        /// </summary>
        public bool IsEntityDestinationToAnyMapping(PropertyIdentifier propertyIdentifier)
        {
            foreach (var item in GetFlatListOfElementEntities())
            {
                if (item.IsMapped && item.MappingContainer.IsTransitiveMapping)
                {
                    if (item.MappingContainer.MappingInfo?.DestinationPropertyIdentifier?.AreConceptuallyEqual(propertyIdentifier) == true)
                    {
                        return true;
                    }
                }
            }


            return false;
        }
    

        /// <summary>
        /// The result concatenates three parts: non-empty unique ids of mapped entities, distinct
        /// non-empty guids of their duplicates, and AllDestElementIdList. Distinct applies only
        /// within the duplicate part, so an id present in two parts appears twice.
        /// </summary>
        internal IEnumerable<string> GetMappedSourceAndDestId()
        {
            var results = new List<string>();

            // This query is lazy and is enumerated twice below, so GetFlatListOfElementEntities
            // runs once per enumeration.
            var topMapped = GetFlatListOfElementEntities().Where(x => x.IsMapped);

            // all mapped source
            results = topMapped.Select(x => x.GetCloudPropertyUniqueId()).Where(x => !String.IsNullOrEmpty(x)).ToList();

            // dupe sources
            var dupeMappedDests = topMapped.Where(x => x.DuplicateElementIds != null)
                .SelectMany(x => x.DuplicateElementIds)
                .Where(x => !String.IsNullOrEmpty(x?.CloudPropertyGuid))
                .Select(x => x.CloudPropertyGuid)
                .Distinct()
                .ToList();
            results.AddRange(dupeMappedDests);

            // all dest
            results.AddRange(AllDestElementIdList);

            return results;
        }

        /// <summary>
        /// Does nothing by default; derived categories override it to hide children based on the
        /// transaction names.
        /// </summary>
        public virtual void HideDependenciesForSpecialCase(IEnumerable<string> TransactionNames)
        {

        }
    
   }
}
