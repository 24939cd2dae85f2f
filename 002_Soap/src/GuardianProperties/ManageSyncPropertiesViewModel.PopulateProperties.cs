/*
 * Rebuilds the fourteen ObservableCollection properties of this view model from the matching All…
 * source collections, choosing each item by its ISyncable flags IsLinked, IsInSync and
 * IsMatchPresent. Every list starts with the linked items that are out of sync, ordered by
 * CaptionSortValue. What follows depends on ShowNonSyncedAsWell: when it is false, the linked
 * items that are in sync; when it is true, the items whose IsMatchPresent is set, after
 * SyncDataProvider has been awaited and has filled counterpart items for every unlinked item. All
 * the LINQ queries are deferred, so they run only when the collections are built at the end, while
 * InitializeParameterFactory caching is switched on.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;
using UIFramework;

#endregion


namespace Soap.GuardianProperties
{
    public partial class ManageSyncPropertiesViewModel : ViewModelBase
    {
        #region Methods
        /// <summary>
        /// Each source item is cast to ISyncable, so an item that does not implement it throws
        /// InvalidCastException when its query is enumerated. A null All… source throws
        /// ArgumentNullException at its Where call. Each output property is replaced by a new
        /// collection rather than edited in place.
        /// </summary>
        private void PopulateProperties()
        {
            // Switched on before any query runs and cleared only at the last line, so every lookup
            // made while the collections are enumerated happens with caching enabled. Nothing here
            // catches exceptions, so if a cast or query throws in between, the clearing call is
            // not reached.
            InitializeParameterFactory.CacheAssociatedProperties = true;
            // This is the first-part filter: linked but out of sync. Where keeps the delegate
            // instance it is given, so reassigning this variable later in either branch affects
            // only queries built after that point. The fourteen queries below keep this predicate.
            var filterOutNotApplicableProperties =
                new Func<IPropertyItem, bool>(
                    x => ((ISyncable)x).IsLinked && !((ISyncable)x).IsInSync);

            // This query is deferred, so nothing is filtered or sorted yet. The flags are read
            // when the ObservableCollection constructor enumerates the union at the end, so they
            // reflect anything the ShowNonSyncedAsWell branch changes first. The same pattern
            // repeats for each category down to filled regions.
            var linePatternItems = AllLinePatternPrimaryPropertyItems
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var lineStyleItems = AllLineStylePrimaryPropertyItems
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var fillPatternItems = AllFillPatternPrimaryPropertyItems
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var arrowheadItems = AllArrowheadProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var angularDimensionItems = AllAngualrDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var linearDimensionItems = AllLinearDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var diameterDimensionItems = AllDiameterDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var radialDimensionItems = AllRadialDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var spotElevationDimensionItems = AllSpotElevationDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var spotCoordinatesDimensionItems = AllSpotCoordinatesDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var spotSlopesDimensionItems = AllSpotSlopesDimensionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var textItems = AllTextProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var revitGridItems = AllRevitGridProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            var filledRegionItems = AllFilledRegionProperties
                .Where(filterOutNotApplicableProperties)
                .OrderBy(x => x.CaptionSortValue);

            // Both branches assign all fourteen of these. None is still null when passed to the
            // ObservableCollection constructors, which throw ArgumentNullException on null.
            IEnumerable<IPropertyItem> linePatternItemsToAdd = null;
            IEnumerable<IPropertyItem> lineStyleItemsToAdd = null;
            IEnumerable<IPropertyItem> fillPatternItemsToAdd = null;
            IEnumerable<IPropertyItem> arrowheadItemsToAdd = null;
            IEnumerable<IPropertyItem> angularDimensionItemsItemsToAdd = null;
            IEnumerable<IPropertyItem> linearDimensionItemsToAdd = null;
            IEnumerable<IPropertyItem> diameterDimensionItemsItemsToAdd = null;
            IEnumerable<IPropertyItem> radialDimensionItemsItemsToAdd = null;

            IEnumerable<IPropertyItem> spotElevationDimensionItemsItemsToAdd = null;
            IEnumerable<IPropertyItem> spotCoordinatesDimensionItemsItemsToAdd = null;
            IEnumerable<IPropertyItem> spotSlopesDimensionItemsItemsToAdd = null;
            IEnumerable<IPropertyItem> textItemsToAdd = null;
            IEnumerable<IPropertyItem> revitGridItemsToAdd = null;
            IEnumerable<IPropertyItem> filledRegionItemsToAdd = null;

            // Example: A (linked, out of sync, no match), B (linked, in sync, no match), C
            // (unlinked, match present) and D (unlinked, no match). When false, the list is A then
            // B. When true, the list is A then C, and D never appears.
            if (ShowNonSyncedAsWell)
            {
                // This is the second-part filter for this branch. It does not check IsLinked, so
                // linked and unlinked items both qualify whenever IsMatchPresent is true.
                filterOutNotApplicableProperties =
                    new Func<IPropertyItem, bool>(
                        x => ((ISyncable)x).IsMatchPresent);

                // Placed before every PopulateDuplicateCounterPartItems call, so those calls run
                // only after this returns.
                SyncDataProvider.AwaitData();

                // ToList materializes the unlinked items first because ForEach is a List<T>
                // method. Every unlinked item in each of the fourteen sources gets one
                // PopulateDuplicateCounterPartItems call. These calls run eagerly, before any
                // deferred IsMatchPresent filter below is enumerated, so the filters see whatever
                // state the calls leave.
                AllFillPatternPrimaryPropertyItems.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllLineStylePrimaryPropertyItems.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllLinePatternPrimaryPropertyItems.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllArrowheadProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider.PopulateDuplicateCounterPartItems(x));

                AllAngualrDimensionProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllLinearDimensionProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllDiameterDimensionProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));

                AllRadialDimensionProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllSpotElevationDimensionProperties.Where(x => !((ISyncable)x).IsLinked).ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllSpotCoordinatesDimensionProperties.Where(x => !((ISyncable)x).IsLinked)
                    .ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllSpotSlopesDimensionProperties.Where(x => !((ISyncable)x).IsLinked)
                    .ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllTextProperties.Where(x => !((ISyncable)x).IsLinked)
                    .ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllRevitGridProperties.Where(x => !((ISyncable)x).IsLinked)
                    .ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                AllFilledRegionProperties.Where(x => !((ISyncable)x).IsLinked)
                    .ToList()
                    .ForEach(
                        x => SyncDataProvider
                            .PopulateDuplicateCounterPartItems(x));


                // Union keeps the first sequence's order and appends items from the second that
                // are not already present, using default equality. A linked out-of-sync item that
                // also has IsMatchPresent therefore appears once, at its first-part position. Each
                // part is sorted on its own and the combined list is not re-sorted. Example: first
                // part [A("b")] and second part [C("a"), A("b")] give [A, C].
                fillPatternItemsToAdd = fillPatternItems.Union(
                    AllFillPatternPrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                lineStyleItemsToAdd = lineStyleItems.Union(
                    AllLineStylePrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                linePatternItemsToAdd = linePatternItems.Union(
                    AllLinePatternPrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                arrowheadItemsToAdd = arrowheadItems.Union(
                    AllArrowheadProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                angularDimensionItemsItemsToAdd = angularDimensionItems.Union(
                    AllAngualrDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                linearDimensionItemsToAdd = linearDimensionItems.Union(
                    AllLinearDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                diameterDimensionItemsItemsToAdd = diameterDimensionItems.Union(
                    AllDiameterDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                radialDimensionItemsItemsToAdd = radialDimensionItems.Union(
                    AllRadialDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotElevationDimensionItemsItemsToAdd = spotElevationDimensionItems.Union(
                    AllSpotElevationDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotCoordinatesDimensionItemsItemsToAdd = spotCoordinatesDimensionItems.Union(
                    AllSpotCoordinatesDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotSlopesDimensionItemsItemsToAdd = spotSlopesDimensionItems.Union(
                    AllSpotSlopesDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                textItemsToAdd = textItems.Union(
                    AllTextProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                revitGridItemsToAdd = revitGridItems.Union(
                    AllRevitGridProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                filledRegionItemsToAdd = filledRegionItems.Union(
                    AllFilledRegionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));
            }
            else
            {
                // The two parts differ on IsInSync, so no item passes both filters and Union drops
                // nothing; it only puts out-of-sync linked items ahead of in-sync ones. Unlinked
                // items are left out entirely, and this branch makes no SyncDataProvider calls.
                filterOutNotApplicableProperties =
                    new Func<IPropertyItem, bool>(
                        x => ((ISyncable)x).IsLinked && ((ISyncable)x).IsInSync);

                // Example: linked items X (out of sync, sort value "m") and Y (in sync, sort value
                // "c") give [X, Y], even though Y sorts first by caption.
                fillPatternItemsToAdd = fillPatternItems.Union(
                    AllFillPatternPrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                lineStyleItemsToAdd = lineStyleItems.Union(
                    AllLineStylePrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                linePatternItemsToAdd = linePatternItems.Union(
                    AllLinePatternPrimaryPropertyItems.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                arrowheadItemsToAdd = arrowheadItems.Union(
                    AllArrowheadProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                angularDimensionItemsItemsToAdd = angularDimensionItems.Union(
                    AllAngualrDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                linearDimensionItemsToAdd = linearDimensionItems.Union(
                    AllLinearDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                diameterDimensionItemsItemsToAdd = diameterDimensionItems.Union(
                    AllDiameterDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                radialDimensionItemsItemsToAdd = radialDimensionItems.Union(
                    AllRadialDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotElevationDimensionItemsItemsToAdd = spotElevationDimensionItems.Union(
                    AllSpotElevationDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotCoordinatesDimensionItemsItemsToAdd = spotCoordinatesDimensionItems.Union(
                    AllSpotCoordinatesDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                spotSlopesDimensionItemsItemsToAdd = spotSlopesDimensionItems.Union(
                    AllSpotSlopesDimensionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                textItemsToAdd = textItems.Union(
                    AllTextProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                revitGridItemsToAdd = revitGridItems.Union(
                    AllRevitGridProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));

                filledRegionItemsToAdd = filledRegionItems.Union(
                    AllFilledRegionProperties.Where(filterOutNotApplicableProperties)
                        .OrderBy(x => x.CaptionSortValue));
            }

            // Each constructor enumerates its union, and that is when every filter and sort runs
            // and the flags are read. Because the properties are replaced rather than cleared and
            // refilled, anything still holding an old collection instance keeps the old items.
            FillPatternProperties = new ObservableCollection<IPropertyItem>(fillPatternItemsToAdd);
            LineStylePrimaryPropertyItems = new ObservableCollection<IPropertyItem>(lineStyleItemsToAdd);
            LinePatternProperties = new ObservableCollection<IPropertyItem>(linePatternItemsToAdd);
            ArrowheadProperties = new ObservableCollection<IPropertyItem>(arrowheadItemsToAdd);
            AngularDimensionProperties = new ObservableCollection<IPropertyItem>(angularDimensionItemsItemsToAdd);
            LinearDimensionProperties = new ObservableCollection<IPropertyItem>(linearDimensionItemsToAdd);
            DiameterDimensionProperties = new ObservableCollection<IPropertyItem>(diameterDimensionItemsItemsToAdd);
            RadialDimensionProperties = new ObservableCollection<IPropertyItem>(radialDimensionItemsItemsToAdd);
            SpotElevationDimensionProperties =
                new ObservableCollection<IPropertyItem>(spotElevationDimensionItemsItemsToAdd);
            SpotCoordinatesDimensionProperties =
                new ObservableCollection<IPropertyItem>(spotCoordinatesDimensionItemsItemsToAdd);
            SpotSlopesDimensionProperties = new ObservableCollection<IPropertyItem>(spotSlopesDimensionItemsItemsToAdd);
            TextProperties = new ObservableCollection<IPropertyItem>(textItemsToAdd);
            RevitGridProperties = new ObservableCollection<IPropertyItem>(revitGridItemsToAdd);
            FilledRegionProperties = new ObservableCollection<IPropertyItem>(filledRegionItemsToAdd);
            // Runs only after all fourteen collections are built, since their enumerations are the
            // lookups meant to happen with caching on.
            InitializeParameterFactory.ClearAssociatedPropertiesCache();
        }

        #endregion
    }
}
