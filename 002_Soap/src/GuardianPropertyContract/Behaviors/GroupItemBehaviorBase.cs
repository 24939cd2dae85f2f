/*
 * Defines two types. GroupItemBehaviorBase holds the logic shared by property group behaviors:
 * icon and caption, applying mapset mappings by item name, flattening the group, and gathering
 * deletion ids for a given element type. Subclasses supply the image and the cleanup ids.
 * StandardPropertyTreeRootBehavior works on a tree root whose dependencies are the property type
 * groups. It exposes the named groups and summary flags about mappings, and applies mappings
 * across all groups while rename reassessment is suspended. It also makes sure each group is
 * attached, marks hard use with progress reporting, updates rename-candidate flags, and prunes or
 * empties groups.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Analysis;
using Soap.Models;
using MelreNix.Model;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public abstract class GroupItemBehaviorBase
    {
        /// <summary>
        /// Nothing in this class assigns this property, yet every member dereferences it. A derived
        /// class must therefore set it before any method is called.
        /// </summary>
        protected IConcretePropertyTypeGroupItem PropertyGroupItem { get; set; }

#nullable enable
        /// <summary>
        /// Runs on the UI dispatcher. The caller suppresses the nullable warning and stores
        /// whatever comes back, including null.
        /// </summary>
        protected abstract System.Windows.Media.Imaging.BitmapImage? GetPropertyGroupImage();
#nullable restore
        /// <summary>
        /// The image is queued on the dispatcher and may appear after this returns. The caption is
        /// set synchronously from the group's property type.
        /// </summary>
        public void AcquireImageAndName()
        {
            PropertyGroupItem.Context.MainThreadDispatcher.InvokeAsync(new Action(() =>
            {
                PropertyGroupItem.Image = GetPropertyGroupImage()!;
            }));
            PropertyGroupItem.Caption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyGroupItem.PropertyType);
        }

        /// <param name="propertyItems">items from the group, or if null to gather them</param>
        public void ApplyMappingFromMapset(
            EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem>? propertyItems)
        {

            // Keeps live mappings whose source property type equals this group's type; a null
            // IsDeleted counts as live. A null group type, or a null source type, matches nothing,
            // so no mapping is applied.
            var mappingForAssignment = entityMappingWorkingSet
                .GetMappingForAssignment()
                .Where(x => !(x.IsDeleted ?? false)
                            && x.SourcePropertyIdentifier?.PropertyType != null
                            && x.SourcePropertyIdentifier?.PropertyType == (int?)PropertyGroupItem?.PropertyType)
                .ToList();

            // A null propertyItems falls back to the virtual flattening. Derived classes that
            // override GetFlatListOfElementEntities therefore change the default targets.
            var allPropertyGroupItems = propertyItems
                ?? GetFlatListOfElementEntities();

            foreach (var mapping in mappingForAssignment)
            {
                var sourcePropertyName = mapping.SourcePropertyIdentifier?.ItemName;

                if (!string.IsNullOrEmpty(sourcePropertyName))
                {
                    // string.Equals here is ordinal and case-sensitive, and an item with a null
                    // Name never matches, because empty source names were already skipped. Items
                    // that already have a MappingContainer are only retargeted when
                    // ignorePrevMappingContainer is true.
                    var entitiesToProcess = allPropertyGroupItems.Where(x =>
                        (ignorePrevMappingContainer || x.MappingContainer == null)
                        && string.Equals(x.Name, sourcePropertyName)).ToList();

                    foreach (var entity in entitiesToProcess)
                    {
                        entityMappingWorkingSet.ApplyMappingToEntity(entity, mapping);
                    }
                }
            }
        }

        /// <summary>
        /// By default only the group's direct children that are IPropertyItem are returned, and the
        /// flag is ignored. ReassessRenameCandidates calls this with false for external families,
        /// so an override can give a different list for that case.
        /// </summary>
        public virtual IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            return PropertyGroupItem.Dependencies.OfType<IPropertyItem>();
        }

        public abstract IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult);

        /// <summary>
        /// Selects items that are non-null, explicitly disallowed, unmapped, and have a UPI of the
        /// given type. For example, passing typeof(FillPatternElement) gives the same selection as
        /// the fill-pattern behavior. A null processingResult still returns the ids.
        /// </summary>
        protected IList<ElementId> GatherElementsForDeletion(IEnumerable<IPropertyItem> propertyItems,
            ProcessingResult processingResult, Type elementOrCategoryType)
        {
            List<ElementId> ret = new List<ElementId>();

            foreach (var entityItem in propertyItems)
            {
                if (entityItem != null && entityItem.GetIsAllowed() == false
                                       && !entityItem.IsMapped
                                       && entityItem.UPI != null
                                       && entityItem.UPI.Type.Is(elementOrCategoryType)
                    )
                {
                    ret.Add(entityItem.UPI.ElementIdWrapper.ElementId);
                    processingResult?.DeletedItems.Add(entityItem);
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Behavior attached to a property tree root. It reads and changes the root's list of group
    /// items and fans most operations out to each group.
    /// </summary>
    public class StandardPropertyTreeRootBehavior : IPropertyTreeRootBehavior
    {
        /// <summary>
        /// The null! initializer only satisfies nullable analysis; the constructor assigns the real
        /// root.
        /// </summary>
        public IPropertyTreeRoot PropertyTreeRoot { get; set; }
            = null!;

        /// <summary>
        /// These group accessors forward to the root and may each be null, so the members below
        /// check them before use.
        /// </summary>
        public IConcretePropertyTypeGroupItem? SharedParameters => PropertyTreeRoot.SharedParameters;
        public IConcretePropertyTypeGroupItem? ProjectParameters => PropertyTreeRoot.ProjectParameters;
        public IConcretePropertyTypeGroupItem? ExternalFamiliesGroupItem => PropertyTreeRoot.ExternalFamiliesGroupItem;
        public IConcretePropertyTypeGroupItem? SystemFamilyTypesGroupItem => PropertyTreeRoot.SystemFamilyTypesGroupItem;
        public IConcretePropertyTypeGroupItem? Materials => PropertyTreeRoot.Materials;
        public IConcretePropertyTypeGroupItem? LinePatterns => PropertyTreeRoot.LinePatterns;
        public IConcretePropertyTypeGroupItem? FillPatterns => PropertyTreeRoot.FillPatterns;
        public IConcretePropertyTypeGroupItem? Subcategories => PropertyTreeRoot.Subcategories;
        public IConcretePropertyTypeGroupItem? LineStyles => PropertyTreeRoot.LineStyles;
        public IConcretePropertyTypeGroupItem? ViewTemplates => PropertyTreeRoot.ViewTemplates;
        public IConcretePropertyTypeGroupItem? ViewFilters => PropertyTreeRoot.ViewFilters;
        public IConcretePropertyTypeGroupItem? LoadClassifications => PropertyTreeRoot.LoadClassifications;
        public IConcretePropertyTypeGroupItem? Others => PropertyTreeRoot.Others;
        

        public StandardPropertyTreeRootBehavior(IPropertyTreeRoot propertyTreeRoot)
        {
            PropertyTreeRoot = propertyTreeRoot;
        }


        public System.Collections.ObjectModel.ObservableCollection<IPropertyBaseItem> DependenciesSkipLevel
        {
            // Builds a new collection on every read, holding the children of every group one level
            // down. Adding to it or removing from it does not change the tree.
            get => new (PropertyTreeRoot.Dependencies.SelectMany(x => x.Dependencies).ToList());
        }

        /// <summary>
        /// True when the root reports items outside Others, or when Others exists and has at least
        /// one child.
        /// </summary>
        public bool HasItems => PropertyTreeRoot.HasItemsExceptOthers
                                || (Others != null && Others.Dependencies.Any());

        /// <summary>
        /// Others is excluded by reference comparison, and a group counts only if it has at least
        /// one child.
        /// </summary>
        public bool HasItemsExceptOthers =>
            PropertyTreeRoot.Dependencies.Where(x => x != Others).Any(x => x.Dependencies.Any());


        /// <summary>
        /// MappingContainer is read only after IsMapped is true, so these flags rely on every
        /// mapped item having a container.
        /// </summary>
        public bool HasTransitiveMapping =>
            PropertyTreeRoot.Dependencies.OfType<IPropertyTypeGroupItem>().Any(x =>
                x.GetFlatListOfElementEntities().Any(y => y.IsMapped && y.MappingContainer.IsTransitiveMapping));

        public bool HasCleanupMapping =>
            PropertyTreeRoot.Dependencies.OfType<IPropertyTypeGroupItem>().Any(x =>
                x.GetFlatListOfElementEntities().Any(y => y.IsMapped && y.MappingContainer.IsCleanupMapping));

        public bool HasAnyMapping =>
            PropertyTreeRoot.Dependencies.OfType<IPropertyTypeGroupItem>().Any(x =>
                x.GetFlatListOfElementEntities().Any(y => y.IsMapped));

        public void ApplyMapping(EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            bool reassessAllElementsForRename)
        {
            var gpManager = PropertyTreeRoot?.Context?.GuardianPropertyManager;

            // Rename reassessment is suspended while all groups are mapped. Only a call that
            // actually began the suspension ends it, so an outer suspension is left in place.
            var begunSuspension = gpManager.BeginSuspension_ReassessRenameCandidates();

            try
            {
                // Passing null makes each group gather its own flattened item list.
                foreach (var item in PropertyTreeRoot.Dependencies.OfType<IConcretePropertyTypeGroupItem>())
                {
                    item.ApplyMappingFromMapset(entityMappingWorkingSet,
                        ignorePrevMappingContainer,
                        null
                    );
                }
            }

            finally
            {
                // Ending the suspension in finally keeps it from staying active when a group's
                // mapping throws.
                if (begunSuspension)
                {
                    // When all elements are to be reassessed, the plain end is used. Otherwise the
                    // truncating end runs, followed by a direct ReassessRenameCandidates call with
                    // a null argument.
                    if( reassessAllElementsForRename )
                        gpManager.EndSuspension_ReassessRenameCandidates();
                    else
                    {
                        gpManager.EndSuspension_ReassessRenameCandidates_truncate();
                        gpManager.ReassessRenameCandidates(null);
                    }
                }
            }
        }

        /// <summary>
        /// Each non-null group that is not already a child is appended, in the order written here.
        /// Groups that are present are left where they are, so a repeated call adds nothing.
        /// </summary>
        public void EnsureAllDependencies()
        {
            if (ExternalFamiliesGroupItem != null && !PropertyTreeRoot.Dependencies.Contains(ExternalFamiliesGroupItem))
                PropertyTreeRoot.AddDependency(ExternalFamiliesGroupItem);

            if (SystemFamilyTypesGroupItem != null && !PropertyTreeRoot.Dependencies.Contains(SystemFamilyTypesGroupItem))
                PropertyTreeRoot.AddDependency(SystemFamilyTypesGroupItem);

            if (SharedParameters != null && !PropertyTreeRoot.Dependencies.Contains(SharedParameters))
                PropertyTreeRoot.AddDependency(SharedParameters);

            if (ProjectParameters != null && !PropertyTreeRoot.Dependencies.Contains(ProjectParameters))
                PropertyTreeRoot.AddDependency(ProjectParameters);

            if (Materials != null && !PropertyTreeRoot.Dependencies.Contains(Materials))
                PropertyTreeRoot.AddDependency(Materials);

            if (LinePatterns != null && !PropertyTreeRoot.Dependencies.Contains(LinePatterns))
                PropertyTreeRoot.AddDependency(LinePatterns);

            if (FillPatterns != null && !PropertyTreeRoot.Dependencies.Contains(FillPatterns))
                PropertyTreeRoot.AddDependency(FillPatterns);

            if (ViewTemplates != null && !PropertyTreeRoot.Dependencies.Contains(ViewTemplates))
                PropertyTreeRoot.AddDependency(ViewTemplates);

            if (ViewFilters != null && !PropertyTreeRoot.Dependencies.Contains(ViewFilters))
                PropertyTreeRoot.AddDependency(ViewFilters);

            if (LoadClassifications != null && !PropertyTreeRoot.Dependencies.Contains(LoadClassifications))
                PropertyTreeRoot.AddDependency(LoadClassifications);

            if (Subcategories != null && !PropertyTreeRoot.Dependencies.Contains(Subcategories))
                PropertyTreeRoot.AddDependency(Subcategories);

            if (LineStyles != null && !PropertyTreeRoot.Dependencies.Contains(LineStyles))
                PropertyTreeRoot.AddDependency(LineStyles);

            if (Others != null && !PropertyTreeRoot.Dependencies.Contains(Others))
                PropertyTreeRoot.AddDependency(Others);
        }

        
        public bool IsEntityDestinationToAnyMapping(PropertyIdentifier propertyIdentifier)
        {
            foreach (var item in PropertyTreeRoot.Dependencies.OfType<IConcretePropertyTypeGroupItem>())
            {
                // Only groups whose type equals the identifier's type are asked, and both types
                // must have values. The first group that answers true ends the search.
                if (item.PropertyType.HasValue && propertyIdentifier.PropertyType.HasValue && (int)item.PropertyType.Value == propertyIdentifier.PropertyType.Value)
                {
                    if( item.IsEntityDestinationToAnyMapping(propertyIdentifier))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cancellation is checked before each group, so a cancelled run returns the items marked
        /// so far. Progress is reported as 80 of 100 with the current group's caption, and groups
        /// that return null add nothing.
        /// </summary>
        public List<Tuple<IPropertyItem, bool>> MarkItemsForHardUse_all(
            PropertyExplorerUISettings uiSettings,
            IEnumerable<IPropertyItem> limitedList
            )
        {
            var ret = new List<Tuple<IPropertyItem, bool>>();

            foreach (var group8 in PropertyTreeRoot.Dependencies.OfType<IConcretePropertyTypeGroupItem>())
            {
                if (uiSettings?.IsActiveAndCancellationRequested==true)
                    return ret;

                var caption = group8.Caption;
                uiSettings?.SetProgress(null, Properties.Resources.Scanning_project_properties, 80, 100, caption);
                var markedItems = group8.MarkItemsForHardUse(limitedList);

                if (markedItems != null)
                    ret.AddRange(markedItems);
            }

            return ret;
        }

        /// <summary>
        /// Only subcategories, line styles and shared parameters are scanned, in that order. Each
        /// ?.ToList() enumerates the returned sequence at once, so any deferred work in it runs
        /// here; a missing group or a null result yields null.
        /// </summary>
        public void MarkItemsForHardUse_quick(
            PropertyExplorerUISettings uiSettings,
            bool incomingOnly
        )
        {
            uiSettings?.SetProgress(null, Properties.Resources.Scanning_project_properties, 
                80, 100, Subcategories?.Caption
            );
            var markedItemsSubcat = Subcategories?.MarkItemsForHardUse(null)?.ToList();

            uiSettings?.SetProgress(null, Properties.Resources.Scanning_project_properties,
                80, 100, LineStyles?.Caption
            );
            var markedItemsLinStyle = LineStyles?.MarkItemsForHardUse(null)?.ToList();

            uiSettings?.SetProgress(null, Properties.Resources.Scanning_project_properties,
                80, 100, SharedParameters?.Caption
            );
            var markedItemsSharedParam = SharedParameters?.MarkItemsForHardUse(null)?.ToList();
        }


        /// <summary>
        /// A null forSubset assesses every group; otherwise only groups whose type appears among
        /// the subset items are assessed. Entities without a MappingContainer are skipped.
        /// </summary>
        public void ReassessRenameCandidates(List<IPropertyItem> renameCandidates, List<IPropertyBaseItem> forSubset)
        {
            foreach (var item in PropertyTreeRoot.Dependencies.OfType<IConcretePropertyTypeGroupItem>())
            {
                if (forSubset == null
                    || forSubset.Any(x => x.PropertyType == item.PropertyType)
                   )
                {
                    var entitiesToAssess2 = item.GetFlatListOfElementEntities();

                    // For external families, the list obtained with lowestLevelElementEntities
                    // false is merged in. Union drops entities that appear in both lists.
                    if (item.PropertyType == PropertyType.ExternalFamily)
                    {
                        // EF item's childs have been actually the actual FamilyInstnaces.
                        // each EF item needs to be assesed by its own properties, and by the instances

                        entitiesToAssess2 = entitiesToAssess2.Union(item.GetFlatListOfElementEntities(false));
                    }

                    foreach (var entity in entitiesToAssess2)
                    {
                        if (entity.MappingContainer != null)
                        {
                            // A null flag is read as false. For example, an entity with a null
                            // flag that appears in renameCandidates becomes true and is refreshed,
                            // while an entity that is false and absent stays untouched.
                            var previousIsRenameCandidate =
                                entity.MappingContainer.IsRenameCandidate.GetValueOrDefault(false);

                            // List.Contains compares by Equals and scans the whole list once for
                            // each entity.
                            var newIsRenameCandidate = renameCandidates.Contains(entity);

                            if (previousIsRenameCandidate != newIsRenameCandidate)
                            {
                                // The flag is written and the description refreshed only when the
                                // value actually changes, which avoids redundant refreshes.
                                entity.MappingContainer.IsRenameCandidate = newIsRenameCandidate;
                                entity.RefreshDescriptionProperties();
                            }
                        }
                    }
                }
            }
        }


        public void RemoveEmptyDependencies()
        {
            // Iterates over a snapshot, so removing a group does not modify the collection being
            // enumerated.
            foreach (var item in PropertyTreeRoot.Dependencies.ToList())
            {
                if (!item.HasDependencies)
                    PropertyTreeRoot.Dependencies.Remove(item);
            }
        }


        /// <summary>
        /// External-family and system-family groups are never touched. The predicate casts each
        /// candidate to IPropertyItem and selects only a usage count of exactly 0; a null count
        /// becomes -1, so unknown usage is not selected.
        /// </summary>
        public void SetAllUnmappedToCleanupMapping(GuardianPropertyManager gpm, bool oneTimeMapping = true)
        {
            foreach (var item in PropertyTreeRoot.Dependencies.OfType<IConcretePropertyTypeGroupItem>())
            {
                if (item.PropertyType != PropertyType.ExternalFamily
                    && item.PropertyType != PropertyType.SystemFamily)
                {
                    item.SetAllUnmappedPropertiesToCleanupMapping(gpm, 
                        x=> (((IPropertyItem)x).PropertyUsageCount.GetValueOrDefault(-1) == 0), 
                        oneTimeMapping);
                }
            }
        }

        /// <summary>
        /// Every group except the system family types group, compared by reference, is emptied. The
        /// groups themselves stay attached to the root.
        /// </summary>
        public void EmptyAllDependenciesExceptSystemTypes()
        {
            foreach (var item in PropertyTreeRoot.Dependencies)
            {
                if (item != SystemFamilyTypesGroupItem)
                    item.EmptyAllDependencies();
            }
        }
    }
}
