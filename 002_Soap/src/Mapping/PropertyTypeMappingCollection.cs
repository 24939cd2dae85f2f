/*
 * Narrows a list of mapping records to one property type and turns it into lazily built, flat WPF
 * lists plus filtered, sorted collection views for binding. For most property types, each mapping
 * becomes a row under a group-header row, and the grouped view uses them. For ExternalFamily, a
 * parent-child list and its view are used instead. The setters only raise change notifications.
 * The cached lists and views are rebuilt only after RefreshAllMappingProperties(true) clears them.
 * The next view getter then recreates them from the current Document, PropertyType and unfiltered
 * list.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections;
using Autodesk.Revit.DB;
using Soap.Models;

namespace Soap.Mapping
{
    /// <summary>
    /// Bindable holder for the mappings of one property type, exposing both flat lists, both
    /// collection views and HasMappings.
    /// </summary>
    public class PropertyTypeMappingCollection : NotifyPropertyBase
    {
        /// <summary>
        /// Revit document used only to look up category names for Subcategory and LineStyle group
        /// captions; it may be null.
        /// </summary>
        Document document;
        public Document Document
        {
            get => document;
            set
            {
                if (Equals(document, value))
                    return;

                document = value;

                // The setter only notifies; the cached lists and views keep their current contents
                // until RefreshAllMappingProperties(true) discards them.
                RaiseOnPropertyChanged(nameof(TransitiveAndCleanupMappingCollectionFlat));
                RaiseOnPropertyChanged(nameof(MappingFlatCollectionView));
                RaiseOnPropertyChanged(nameof(HasMappings));
                RaiseOnPropertyChanged(nameof(ParentChildFlatCollectionView));
                RaiseOnPropertyChanged(nameof(Document));
            }
        }

        MelreNix.Model.PropertyType propertyType;
        public MelreNix.Model.PropertyType PropertyType
        {
            get => propertyType;
            set
            {
                // Changing the type changes which records MappingInfoList returns and which view
                // Refresh, HasMappings and ResetSorting pick.
                if (propertyType == value)
                    return;

                propertyType = value;

                RaiseOnPropertyChanged(nameof(MappingInfoList));
                RaiseOnPropertyChanged(nameof(TransitiveAndCleanupMappingCollectionFlat));
                RaiseOnPropertyChanged(nameof(MappingFlatCollectionView));
                RaiseOnPropertyChanged(nameof(HasMappings));
                RaiseOnPropertyChanged(nameof(ParentChildFlatCollectionView));
                RaiseOnPropertyChanged(nameof(ParentChildFlatMappingInfoList));
                RaiseOnPropertyChanged(nameof(PropertyType));
            }
        }

        IEnumerable<MappingInfo> mappingInfoListUnfiltered;
        /// <summary>
        /// Full, unfiltered list of mapping records; MappingInfoList filters it and both flat lists
        /// are built from that result.
        /// </summary>
        public IEnumerable<MappingInfo> mappingInfoList_unfiltered
        {
            get => mappingInfoListUnfiltered;
            set
            {
                if (Equals(mappingInfoListUnfiltered, value))
                    return;

                mappingInfoListUnfiltered = value;

                RaiseOnPropertyChanged(nameof(MappingInfoList));
                RaiseOnPropertyChanged(nameof(TransitiveAndCleanupMappingCollectionFlat));
                RaiseOnPropertyChanged(nameof(MappingFlatCollectionView));
                RaiseOnPropertyChanged(nameof(HasMappings));
                RaiseOnPropertyChanged(nameof(ParentChildFlatCollectionView));
                RaiseOnPropertyChanged(nameof(ParentChildFlatMappingInfoList));
                RaiseOnPropertyChanged(nameof(mappingInfoList_unfiltered));
            }
        }

        public IEnumerable<MappingInfo> MappingInfoList
        {
            get
            {
                // Returns null when the unfiltered list is null. Example: for PropertyType
                // LineStyle, records of type LineStyle and of type Subcategory are both kept; for
                // Subcategory, only Subcategory records are kept.
                return mappingInfoList_unfiltered?
                    .Where(x =>
                        x.MappingPropertyType == PropertyType
                        || (
                            PropertyType == MelreNix.Model.PropertyType.LineStyle
                            && x.MappingPropertyType == MelreNix.Model.PropertyType.Subcategory
                        ));
            }
        }

        public bool HasMappings
        {
            get
            {
                // Reading HasMappings creates the relevant view and its list on first use; a null
                // view yields false, because null == false is false.
                if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
                    return ParentChildFlatCollectionView?.IsEmpty == false;

                return MappingFlatCollectionView?.IsEmpty == false;
            }
        }

        public PropertyTypeMappingCollection(
            Document document, 
            MelreNix.Model.PropertyType propertyType,
            IEnumerable<MappingInfo> mappingInfoList)
        {
            // Each assignment goes through its setter and only raises notifications; no list or
            // view is built here.
            Document = document;
            PropertyType = propertyType;
            this.mappingInfoList_unfiltered = mappingInfoList;
        }

        //  changes in the underlying collection are not observed here,
        //  so this forces recreation and recomparison of the mapping collection's end product.
        public void RefreshAllMappingProperties(bool recreate)
        {
            // Dropping all four caches makes the next getter access rebuild both lists from
            // MappingInfoList. Refresh does that access for the view that matches PropertyType.
            if (recreate)
            {
                _transitiveAndCleanupMappingCollectionFlat = null;
                _mappingFlatCollectionView = null;
                _parentChildFlatMappingInfoList = null;
                _parentChildFlatCollectionView = null;
                Refresh();
            }

            // Runs whether or not the caches were dropped, so it applies to both calls.
            RefreshAllProperties();
        }

        public ObservableCollection<GroupedFlatMappingInfo> TransitiveAndCleanupMappingCollectionFlat
        {
            get
            {
                // Lazy build on first read; later reads return the same instance until
                // RefreshAllMappingProperties(true) sets the field back to null.
                if (this._transitiveAndCleanupMappingCollectionFlat == null)
                    PopulateTransitiveAndCleanupMappings();

                return _transitiveAndCleanupMappingCollectionFlat;
            }
        }

        public CollectionView MappingFlatCollectionView
        {
            get
            {
                if (_mappingFlatCollectionView == null)
                {

                    // GetDefaultView is tied to the collection instance, so a freshly built list
                    // after a recreate yields a new view rather than the old one.
                    _mappingFlatCollectionView = CollectionViewSource.GetDefaultView(TransitiveAndCleanupMappingCollectionFlat) as CollectionView;

                    // The filter reads MappingDisplayContext each time it is evaluated, so a new
                    // context or filter function takes effect on the next Refresh of this view.
                    _mappingFlatCollectionView.Filter = x =>
                    {
                        if ((x is GroupedFlatMappingInfo groupedFlatInfo))
                        {
                            if (MappingDisplayContext?.ShowFilteredItems ?? false)
                            {
                                //  if there's no criteria, all items will match, early exit on dismissing group items. 
                                if (MappingDisplayContext?.FilterFunc != null)
                                {
                                    //  group header logic:  if group doesn't contain any items that pass the criteria,
                                    //  then disallow the group header from displaying.
                                    if (groupedFlatInfo.MappingInfo == null && groupedFlatInfo.Group != null)
                                    {
                                        // A header row stays visible only if some mapping row with
                                        // the same Group passes FilterFunc. Example: a header
                                        // whose two mappings both fail is hidden.
                                        return TransitiveAndCleanupMappingCollectionFlat
                                            .Any(i => 
                                                i.Group == groupedFlatInfo.Group
                                                && i.MappingInfo != null
                                                && MappingDisplayContext.FilterFunc(i.MappingInfo));
                                    }

                                    // A row with neither a mapping nor a group is hidden while
                                    // filtering is active.
                                    if (groupedFlatInfo.MappingInfo == null)
                                        return false;

                                    return MappingDisplayContext.FilterFunc(groupedFlatInfo.MappingInfo);
                                }

                            }

                            //  either show filtered items is disabled, or there is no filter function.
                            return true;
                        }

                        // Items of any other type are never shown.
                        return false;
                    };

                    // ResetSorting runs after the field is assigned, because it does nothing while
                    // _mappingFlatCollectionView is still null.
                    ResetSorting();

                    // Groups rows by the GroupName property of each row, on top of the DestName
                    // then SourceName sort set by ResetSorting.
                    _mappingFlatCollectionView.GroupDescriptions.Add(
                        new PropertyGroupDescription("GroupName"));
                }

                return _mappingFlatCollectionView;
            }
        }

        /// <summary>
        /// Reading the view property here creates the view and its list if they were dropped, then
        /// re-runs filter, sort and grouping.
        /// </summary>
        public void Refresh()
        {
            if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                ParentChildFlatCollectionView.Refresh();
            }
            else
            {
                MappingFlatCollectionView.Refresh();
            }
        }

        /// <summary>
        /// Flat list mixing header rows (MappingInfo null) and mapping rows (Group copied from
        /// their header); null means it must be rebuilt.
        /// </summary>
        ObservableCollection<GroupedFlatMappingInfo> _transitiveAndCleanupMappingCollectionFlat = null;

        /// <summary>
        /// create an ItemsControl nested group collection for displaying groups of mappings.
        /// empty groups are dismissed.
        /// </summary>
        private ObservableCollection<GroupedFlatMappingInfo> PopulateTransitiveAndCleanupMappings()
        {
            // The instance is reused when present, so any bound view keeps watching the same
            // collection while it is cleared and refilled.
            if (_transitiveAndCleanupMappingCollectionFlat == null)
                _transitiveAndCleanupMappingCollectionFlat = new ObservableCollection<GroupedFlatMappingInfo>();

            if (_transitiveAndCleanupMappingCollectionFlat.Count > 0)
                _transitiveAndCleanupMappingCollectionFlat.Clear();

            //  for items to be grouped by displayed header in the same display order regardless of what 
            //  deleted/orphan items may exist in the collection, order the source items.
            var orderedMappingList = MappingInfoList
                .OrderBy(x => x?.DestinationPropertyIdentifier?.ItemName)
                .ThenBy(x => x?.SourcePropertyIdentifier?.ItemName)
                .AsEnumerable();

            // Headers returned for mappings in this pass, used by the cleanup step; a null entry
            // is kept once when a mapping has no caption.
            var foundGroups = new List<GroupedFlatMappingInfo>();

            // Requires MappingInfoList to be non-null here, since OrderBy is called on it
            // directly.
            foreach (var mappingInfo in orderedMappingList)
            {

                // Finds the header for this mapping's caption, adding a header row to the list
                // when none exists yet, so it lands before the mapping rows that follow.
                GroupedFlatMappingInfo group = GetMappingGroupItem(Document, _transitiveAndCleanupMappingCollectionFlat, mappingInfo);
                // List.Contains uses the row's Equals, so a header returned for many mappings is
                // recorded once.
                if (!foundGroups.Contains(group))
                    foundGroups.Add(group);

                //  theoretically, each group + mappinginfo can only appear once.
                if (_transitiveAndCleanupMappingCollectionFlat
                    .FirstOrDefault(x => x.MappingInfo == mappingInfo) == null)
                {
                    // A mapping with an empty caption gets a null Group and sits outside any
                    // header.
                    _transitiveAndCleanupMappingCollectionFlat.Add(new GroupedFlatMappingInfo
                    {
                        Group = group?.Group,
                        MappingInfo = mappingInfo
                    });
                }
            }

            //  CLEANUP LOGIC:
            //  remove deleted mapping items, then group headings that no mapping belongs to.
            foreach (var orphanItem in _transitiveAndCleanupMappingCollectionFlat.Where(x => x.MappingInfo != null && x.MappingInfo.IsDeleted.GetValueOrDefault(false)).ToList())
            {
                // Removes only rows whose IsDeleted is true; a null IsDeleted counts as not
                // deleted.
                _transitiveAndCleanupMappingCollectionFlat.Remove(orphanItem);
            }

            //  remove all orphan groups.
            foreach (var deletedGroup in _transitiveAndCleanupMappingCollectionFlat
                .Where(x => x.MappingInfo == null)
                .Where(x => !foundGroups.Contains(x)).ToList())
            {
                // Header rows not returned by GetMappingGroupItem for any mapping in this pass are
                // removed; mapping rows are never touched here.
                _transitiveAndCleanupMappingCollectionFlat.Remove(deletedGroup);
            }

            return _transitiveAndCleanupMappingCollectionFlat;
        }

        //  external family is a special case, it's a viewmodel with two levels of group header item.

        ObservableCollection<ParentChildFlatMappingInfo> _parentChildFlatMappingInfoList = null;
        /// <summary>
        /// Lazy parent-child list used by ParentChildFlatCollectionView; null means it must be
        /// rebuilt.
        /// </summary>
        public ObservableCollection<ParentChildFlatMappingInfo> ParentChildFlatMappingInfoList
        {
            get
            {
                if (this._parentChildFlatMappingInfoList == null)
                    PopulateParentChildFlatMappings();

                return _parentChildFlatMappingInfoList;
            }
        }

        /// <summary>
        /// populate the collection of mapping infos for an ExternalFamily mapping as a parent-child flat list of bindings.
        /// </summary>
        ObservableCollection<ParentChildFlatMappingInfo> PopulateParentChildFlatMappings()
        {
            // As with the grouped list, the existing instance is cleared and refilled rather than
            // replaced.
            if (_parentChildFlatMappingInfoList == null)
                _parentChildFlatMappingInfoList = new ObservableCollection<ParentChildFlatMappingInfo>();
            else if (_parentChildFlatMappingInfoList.Any())
                _parentChildFlatMappingInfoList.Clear();

            // OrderBy is stable and false sorts before true, so records with a null ParentName
            // come first and any children follow later. This lets a real parent row exist before
            // its children look for it. Records with an empty-string ParentName sort with the
            // children but are still treated as parents below. SourcePropertyIdentifier must be
            // non-null for every record.
            var orderOfOperationsList = MappingInfoList
                .OrderBy(x => x.SourcePropertyIdentifier.ParentName != null)
                .AsEnumerable()
                .OrderBy((x) => x.SourcePropertyIdentifier.ParentName != null)
                .AsEnumerable();

            foreach (var mappingInfo in orderOfOperationsList)
            {
                // Only records whose source type is ExternalFamily are placed; others in
                // MappingInfoList are skipped.
                if (mappingInfo.SourcePropertyIdentifier?.PropertyType == (int)MelreNix.Model.PropertyType.ExternalFamily)
                {
                    // Null or empty ParentName makes the record a top-level parent.
                    if (string.IsNullOrEmpty(mappingInfo.SourcePropertyIdentifier.ParentName))
                    {
                        //  if we have no parent.  assume it's a top-level parent creator.

                        if (!_parentChildFlatMappingInfoList.Any(x =>
                            x?.MappingInfo?.SourcePropertyIdentifier?.ItemName == mappingInfo.SourcePropertyIdentifier.ItemName
                            && string.IsNullOrEmpty(x.MappingInfo.SourcePropertyIdentifier.ParentName)
                                )
                            )
                        {
                            // A second top-level record with the same ItemName is dropped, so each
                            // parent name appears once.
                            _parentChildFlatMappingInfoList.Add(ParentChildFlatMappingInfo.CreateParentItem(mappingInfo));
                        }
                    }
                    else
                    {
                        //  otherwise, if it has a parent, we're forking something.

                        if (!_parentChildFlatMappingInfoList.Any(x =>
                            x?.MappingInfo?.SourcePropertyIdentifier?.ItemName == mappingInfo.SourcePropertyIdentifier.ItemName
                            && x?.MappingInfo?.SourcePropertyIdentifier?.ParentName == mappingInfo.SourcePropertyIdentifier.ParentName
                                )
                            )
                        {
                            // A row with no mapping also counts as top level, because
                            // IsNullOrEmpty(null) is true. That lets a placeholder made earlier be
                            // reused by later children of the same parent.
                            var parentInfo = _parentChildFlatMappingInfoList.FirstOrDefault(x =>
                                x?.ParentName == mappingInfo.SourcePropertyIdentifier.ParentName
                                && string.IsNullOrEmpty(x?.MappingInfo?.SourcePropertyIdentifier?.ParentName)
                                );

                            // When no parent row is found, a placeholder parent without a mapping
                            // is added so the child still has a header.
                            if (parentInfo == null)
                            {
                                parentInfo = ParentChildFlatMappingInfo.CreateNonMappingParentItem(
                                    mappingInfo.SourcePropertyIdentifier.ParentName);

                                _parentChildFlatMappingInfoList.Add(parentInfo);
                            }

                            // Skipped entirely when a row with the same ItemName and ParentName
                            // already exists, so duplicates produce one child.
                            var childInfo = ParentChildFlatMappingInfo.CreateChildItem(
                                mappingInfo, parentInfo);

                            _parentChildFlatMappingInfoList.Add(childInfo);
                        }
                    }
                }
            }


            return _parentChildFlatMappingInfoList;
        }

        /// <summary>
        /// Cached grouped view; it stays null until MappingFlatCollectionView is first read and is
        /// reset by RefreshAllMappingProperties(true).
        /// </summary>
        public CollectionView _mappingFlatCollectionView = null;

        /// <summary>
        /// we no longer use the mapping info to define group headings.
        /// instead, we define a list of headings by available group names defined under 
        /// the current context.  This ensures that no matter what sort of junk or deleted or unrelated mapping
        /// infos exist, we don't need to generate arbitrary groups based on (what is equivalent of) randomness.
        /// </summary>
        private GroupedFlatMappingInfo GetMappingGroupItem(Document document, ObservableCollection<GroupedFlatMappingInfo> groupHeaderItems, MappingInfo forMappingInfo)
        {
            // A null or empty caption means the mapping gets no header, and null is returned.
            string groupCaption = GetMappingGroupItemName(document, forMappingInfo);

            if (!string.IsNullOrEmpty(groupCaption))
            {
                // Header rows are recognised by a null MappingInfo and matched by caption text, so
                // equal captions from different mappings share one header.
                var group = groupHeaderItems
                    .Where(x => x.MappingInfo == null && x.Group.GroupCaption == groupCaption)
                    .FirstOrDefault();

                if (group == null)
                {
                    // Second lookup in the cached flat list, restricted to visible headers.
                    group = _transitiveAndCleanupMappingCollectionFlat?.FirstOrDefault(x => 
                        x?.MappingInfo == null 
                        && x?.Group?.GroupCaption == groupCaption 
                        && x?.Group?.IsVisible == true);

                    if (group == null)
                    {
                        // New headers are always visible and are appended to the list passed in,
                        // so later mappings with this caption find them.
                        group = new GroupedFlatMappingInfo
                        {
                            Group = new MappingGroupHolder
                            {
                                GroupCaption = groupCaption,
                                IsVisible = true
                            }
                        };

                        groupHeaderItems.Add(group);
                    }
                }

                return group;
            }

            // Callers treat null as "no group".
            return null;
        }

        private static string GetMappingGroupItemName(Document document, MappingInfo mappingInfo)
        {
            // Stays null for source types without a case below and when the source type is null.
            string groupCaption = null;

            //  note:  group name when creating a mapping will not be null.
            //  but if that context is used to call in here, e.g. refresh list,
            //  we have to give something back.

            if (mappingInfo.SourcePropertyIdentifier?.PropertyType != null)
            {
                // The stored int is cast to the property type enum to pick the caption rule.
                switch ((MelreNix.Model.PropertyType)mappingInfo.SourcePropertyIdentifier.PropertyType)
                {
                    //  if external family, the group is the ParentName.
                    case MelreNix.Model.PropertyType.ExternalFamily:
                        // ExternalFamily and SystemFamily both group by ParentName, which may
                        // itself be null or empty.
                        groupCaption = mappingInfo.SourcePropertyIdentifier.ParentName;
                        break;
                    case MelreNix.Model.PropertyType.SystemFamily:
                        groupCaption = mappingInfo.SourcePropertyIdentifier.ParentName;
                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:
                        //  if subcategory, the group will be the parent category's name.
                        //  we have to look up the category name to make users not think categories are renamed

                        long catId = mappingInfo.SourcePropertyIdentifier.CategoryId ?? 0;
                        
                        // A missing CategoryId becomes 0 for both lookups. Without a document, the
                        // document lookup is skipped and the built-in list is tried.
                        if (document != null)
                            groupCaption = RevitUtils.GetCategoryOrNull(document, catId)?.Name;
                        
                        // Example: when the document has no category for the id, the built-in list
                        // is searched. If that also fails, a ParentName of "Doors" becomes the
                        // caption.
                        if (string.IsNullOrEmpty(groupCaption))
                        {
                            //  no document match, fall back to the built-in category list.
                            groupCaption = Soap.Revit.BuiltInItemCollection.DisciplineCategoriesDataContext.GuradianCategories
                                .FirstOrDefault(x => x.CategoryId == catId)?.CategoryName;
                        }

                        if (string.IsNullOrEmpty(groupCaption))
                        {
                            //  if there's still no name, revert to ParentName.
                            groupCaption = mappingInfo.SourcePropertyIdentifier.ParentName;
                        }
                        break;
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                        // These types all share the single caption "~", so their mappings fall
                        // under one header.
                        groupCaption = "~";
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                        //  the group is the label of the parameter's type.
                        groupCaption = RevitUtils.GetLabelForParameterType(mappingInfo.SourcePropertyIdentifier.ItemForgeTypeIdObject);
                        break;
                }
            }

            // Null or empty leads GetMappingGroupItem to return no header.
            return groupCaption;
        }

        /// <summary>
        /// Supplies ShowFilteredItems and FilterFunc to both view filters; null leaves every row
        /// visible.
        /// </summary>
        MappingDisplayContext mappingDisplayContext = null;
        public MappingDisplayContext MappingDisplayContext
        {
            get => mappingDisplayContext;
            set
            {
                if (Equals(mappingDisplayContext, value))
                    return;

                mappingDisplayContext = value;

                // Only notifies; the views' filters pick up the new context when the views are
                // refreshed.
                RaiseOnPropertyChanged(nameof(MappingFlatCollectionView));
                RaiseOnPropertyChanged(nameof(HasMappings));
                RaiseOnPropertyChanged(nameof(ParentChildFlatCollectionView));
                RaiseOnPropertyChanged(nameof(MappingDisplayContext));
            }
        }





        /// <summary>
        /// Cached parent-child view used for ExternalFamily; null until
        /// ParentChildFlatCollectionView is read, reset on recreate.
        /// </summary>
        public CollectionView _parentChildFlatCollectionView = null;
        public CollectionView ParentChildFlatCollectionView
        {
            get
            {
                if (_parentChildFlatCollectionView == null)
                {

                    // Reading ParentChildFlatMappingInfoList here builds the list if it was
                    // dropped, so the view always wraps the current instance.
                    _parentChildFlatCollectionView = CollectionViewSource.GetDefaultView(ParentChildFlatMappingInfoList) as CollectionView;

                    // Same gating as the grouped filter. When ShowFilteredItems is off or
                    // FilterFunc is null, every row is shown, and items of any other type are
                    // hidden.
                    _parentChildFlatCollectionView.Filter = x =>
                    {
                        if ((x is ParentChildFlatMappingInfo parentChildFlatInfo))
                        {
                            if (MappingDisplayContext?.ShowFilteredItems ?? false)
                            {
                                //  if there's no criteria, all items will match, early exit on dismissing group items. 
                                if (MappingDisplayContext?.FilterFunc != null)
                                {
                                    //  criteria for display of a parent item:
                                    //    a) its own mapping passes the filter.
                                    //    b) at least one descendant is displayable.
                                    if (parentChildFlatInfo.IsParentMapping)
                                    {
                                        // A parent shows if its own mapping passes, or if any row
                                        // whose ParentName equals this row's ItemName passes.
                                        // Example: a placeholder parent without a mapping shows
                                        // only through a passing child.
                                        return ((parentChildFlatInfo.MappingInfo != null) &&
                                            MappingDisplayContext.FilterFunc(parentChildFlatInfo.MappingInfo))
                                            || ParentChildFlatMappingInfoList
                                            .Any(i => string.Equals(i.ParentName, parentChildFlatInfo.ItemName)
                                                && i.MappingInfo != null
                                                && MappingDisplayContext.FilterFunc(i.MappingInfo));
                                    }
                                    else
                                    {
                                        // A non-parent row without a mapping never shows while
                                        // filtering is active.
                                        if (parentChildFlatInfo.MappingInfo == null)
                                            return false;

                                        return MappingDisplayContext.FilterFunc(parentChildFlatInfo.MappingInfo);
                                    }
                                }

                            }
                            //  either show filtered items is disabled, or there is no filter function.
                            return true;
                        }

                        return false;
                    };

                    ResetSorting();
                }

                return _parentChildFlatCollectionView;
            }
        }

        /// <summary>
        /// Sets the two-key sort on whichever view matches PropertyType and does nothing if that
        /// view has not been created yet.
        /// </summary>
        public void ResetSorting()
        {
            if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                        if (_parentChildFlatCollectionView != null)
                {
                    // The sort change is queued on the view's dispatcher. The action re-reads the
                    // field, so it applies to whichever view is cached when it runs.
                    var dispatcherOperation = _parentChildFlatCollectionView.Dispatcher.InvokeAsync(
                        () =>
                        {
                            _parentChildFlatCollectionView?.SortDescriptions?.Clear();
                            _parentChildFlatCollectionView?.SortDescriptions?.Add(new SortDescription("CompositeDescription", ListSortDirection.Ascending));
                            _parentChildFlatCollectionView?.SortDescriptions?.Add(new SortDescription("SourceName", ListSortDirection.Ascending));
                        }
                    );

                    // On the view's own dispatcher thread, reading Result waits until the sort is
                    // applied before returning; from another thread the method returns without
                    // waiting.
                    if (System.Threading.Thread.CurrentThread.ManagedThreadId == _parentChildFlatCollectionView.Dispatcher.Thread.ManagedThreadId)
                        _ = dispatcherOperation.Result;
                }
            }
            else
            {
                // Non-ExternalFamily types sort by DestName then SourceName, matching the order
                // used to fill the grouped list.
                if (_mappingFlatCollectionView != null)
                {
                    var dispatcherOperation = _mappingFlatCollectionView.Dispatcher.InvokeAsync(
                        () =>
                        {
                            _mappingFlatCollectionView?.SortDescriptions?.Clear();
                            _mappingFlatCollectionView?.SortDescriptions?.Add(new SortDescription("DestName", ListSortDirection.Ascending));
                            _mappingFlatCollectionView?.SortDescriptions?.Add(new SortDescription("SourceName", ListSortDirection.Ascending));
                        }
                    );

                    // Same thread check as the parent-child branch: wait only when already on this
                    // view's dispatcher thread.
                    if (System.Threading.Thread.CurrentThread.ManagedThreadId == _mappingFlatCollectionView.Dispatcher.Thread.ManagedThreadId)
                        _ = dispatcherOperation.Result;
                }
            }
        }
    }
}
