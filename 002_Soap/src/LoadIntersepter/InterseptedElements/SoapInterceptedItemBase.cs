/*
 * Decides which transitive rename destinations of intercepted items are missing from the main
 * document, and picks one representative entity for each missing destination so it can be
 * reassessed. It also groups duplicate Revit elements into a dictionary keyed by primary entity,
 * with an optional set of element ids that records what has already been compared. Static helpers
 * route a property type to the matching group item's lookup for fill patterns, line patterns,
 * materials, load classifications and view filters. The duplicate helpers share state only through
 * the dictionary and id set that callers pass in, so repeated calls keep adding to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Microsoft.VisualBasic.Logging;
using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.ProgressDialogs;
using Soap.Utils;
using MelreNix.Model;
using Yort.Ntp;
using Thickness = System.Windows.Thickness;

namespace Soap.LoadIntersepter.InterseptedElements
{
    public abstract class SoapInterceptedItemBase<PrimaryElementType> : SoapInterceptedItemBase where PrimaryElementType : class
    {
        /// <summary>
        /// Returns entities whose mapped destination identifier cannot be found in the main
        /// document. It collects mapped, transitive, not-deleted entities, reduces their
        /// destinations to distinct identifiers, drops any destination the document lookups find,
        /// and then emits one entity for each remaining destination.
        /// </summary>
        public override List<IPropertyItem> GetEntitiesForMainDocumentLevelRenameAcrossBuckets(DocumentEntityManagerBase dem,
            List<PropertyType> propertyTypesToReassess)
        {
            var document = dem.DocumentWrapper;
            //items with destinations not avaiable in banke or main
            var nonAvaitableDestinatoinsEntities = new List<IPropertyItem>();
            // GetFlatListOfElementEntities is called with true; for external families the entries
            // from the false call are appended too. The resulting list is both the candidate
            // source and the "used" set checked during sorting below.
            var usedInterseptedEntities = GetFlatListOfElementEntities(true)?.ToList();

            if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                usedInterseptedEntities?.AddRange(GetFlatListOfElementEntities(false));
            }

            // A null filter means every property type is reassessed; a non-null filter without
            // this item's type returns an empty list.
            if (propertyTypesToReassess != null &&
                !propertyTypesToReassess.Any(x => x == PropertyType)) return nonAvaitableDestinatoinsEntities;

            // in here we compare based on distinct property identifier since interceptor load doesalaso merges all of the distinct 
            // destinatoin property identifiers the ones are already present in main document, so controll should be done by distint destination property names

            var PIComparer = new PropertyIndentifierLogicalEqualityComparer();

            // A null IsDeleted counts as not deleted. The query is deferred, so it is evaluated
            // again each time it is enumerated below.
            var restrictedEntities = usedInterseptedEntities
                .Where(x =>
                    x.IsMapped && x.MappingContainer.IsTransitiveMapping &&
                    !x.MappingContainer.IsDeleted.GetValueOrDefault());

            // Distinct uses the logical comparer, so two entities that map to the same destination
            // give a single entry here.
            var distinctRename = restrictedEntities.Select(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier)
                .Distinct(PIComparer).ToList();

            // A destination is kept only when the lookup returns null; inScopeOnly is true outside
            // the incoming context. The base GetMatchingElementFromDocument returns null, so
            // unless a subclass overrides it, every destination counts as missing.
            var destinationsThatDoesntExists = distinctRename
                .Where(x => GetMatchingElementFromDocument(document?.GetRevitDocument(), true, x, true,
                                DocumentEntityManager, !Context.InvocationContext.IsIncomingContext) == null).ToList();

            if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                // External families need a second lookup, case-sensitive (ignoreCase false), so a
                // destination stays only when both lookups find nothing.
                destinationsThatDoesntExists = destinationsThatDoesntExists
                    .Where(x => SoapExternalFamiliesGroupItem.GetMatchingExternalFamilyFromDocument(
                                    document?.GetRevitDocument(), isMainDocument: true,
                                    x, false, out var numberOfMatchesForIgnoreCase, dem,
                                    !dem.InvocationContext.IsIncomingContext) ==
                                null)
                    .ToList();
            }
            //if destionations exist in the main, don't reassess them, here we get entities for that distinct property that doesn't exists
            //we want to get distinct becouse multiple instances can map to single destionatinon distinct property identifier
            var renameEntitiesThatDontHaveDestinationsInMain = restrictedEntities
                .Where(x => destinationsThatDoesntExists.Contains(x.MappingContainer?.MappingInfo.DestinationPropertyIdentifier, PIComparer));

            // Each distinct missing destination yields at most one entity, however many instances
            // map to it.
            foreach (var distinctDestProperty in renameEntitiesThatDontHaveDestinationsInMain.Select(x => x.MappingContainer
                    .MappingInfo.DestinationPropertyIdentifier)
                    .Distinct(PIComparer))
            {
                //for a single destination property emit only x amountof times
                //sort by density and return the most dense entity
                var sorted = renameEntitiesThatDontHaveDestinationsInMain.Where(x => usedInterseptedEntities.Contains(x))
                    .OrderBy(x => !x.MappingContainer.MappingInfo.IsRenamedByUser)
                    .OrderByDescending(x => x.PropertyUsageCount);
                // The highest PropertyUsageCount wins. Because the second sort is stable, ties
                // keep the earlier order, which puts user-renamed items first. Example: A (usage
                // 5), B (usage 5, user-renamed) and C (usage 9) give C; without C they give B. If
                // no used entity matches, the first unsorted candidate is taken.
                var mostDense = sorted.FirstOrDefault(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier.AreConceptuallyEqual(distinctDestProperty, false)) ??
                                renameEntitiesThatDontHaveDestinationsInMain.FirstOrDefault(x => x.MappingContainer.MappingInfo.DestinationPropertyIdentifier.AreConceptuallyEqual(distinctDestProperty, false));
                if (mostDense != null)
                {
                    nonAvaitableDestinatoinsEntities.Add(mostDense);
                }
            }

            return nonAvaitableDestinatoinsEntities;
        }

        
        /// <summary>
        /// Compares the primary entity's Revit element with every candidate and records equal ones
        /// under the primary in withDuplicates. When given, allDuplicateCheckedIds collects the ids
        /// that have been compared.
        /// </summary>
        protected static void FindMatchingDuplicates(IPropertyItem primartyEntity, IEnumerable<Element> searchInElements,
                                                        Dictionary<IPropertyItem, List<object>> withDuplicates, PropertyType? propertyType,
                                                        ProgressViewHelper ProgressHelper,
                                                        bool quitOnSecondDuplicate,
                                                        HashSet<long> allDuplicateCheckedIds = null)
        {
            var primaryElement = primartyEntity.GetRevitElement();
            var foundDuplicate = false;

            foreach (var item in searchInElements)
            {
                // Cancellation returns at once, so the dictionary may be partly filled and no
                // blank entry is added.
                if (ProgressHelper?.IsCancelledByUser() == true)
                {
                    return;
                }
                if (RevitPropertyEqualityComparer.AreRevitPropertiesEqual(primaryElement, item))
                {
                    foundDuplicate = true;
                    // The given property type is applied only when the entity has none yet.
                    if (!primartyEntity.PropertyType.HasValue && propertyType.HasValue)
                    {
                        primartyEntity.PropertyType = propertyType.Value;
                    }

                    AddItemToDuplicateSetAndAllDupList(primartyEntity, item, withDuplicates, allDuplicateCheckedIds);
                }
                else
                {
                    //non duplicate found, we just keep a track of it
                    if (allDuplicateCheckedIds != null && !allDuplicateCheckedIds.Contains(primartyEntity.UPI.ElementIdWrapper.ElementIdInt))
                    {
                        // The primary id is recorded even when this candidate is not equal, so
                        // later reassess calls know it was already checked.
                        allDuplicateCheckedIds.Add(primartyEntity.UPI.ElementIdWrapper.ElementIdInt);
                    }
                }

                // The count covers the whole dictionary, including entries from earlier calls that
                // share it. The loop stops once two primaries have non-empty duplicate lists.
                if (quitOnSecondDuplicate && withDuplicates.Count(x => x.Value.Count > 0) > 1)
                {
                    //second duplicate found, works for reassess only
                    break;
                }
            }

            //if no duplicate is found, just add blank list
            if (!foundDuplicate)
            {
                // An empty search adds nothing. Otherwise an empty list marks the primary as
                // checked with no duplicates, without overwriting an existing entry.
                if (searchInElements.Any() && !withDuplicates.ContainsKey(primartyEntity))
                {
                    withDuplicates.Add(primartyEntity, new List<object>());
                }
            }
        }

        /// <summary>
        /// Appends the element to the primary's list, creating the list on first use. Both the
        /// element id and the primary id go into the checked set.
        /// </summary>
        private static void AddItemToDuplicateSetAndAllDupList(IPropertyItem primartyEntity, Element item,
                                                                Dictionary<IPropertyItem, List<object>> withDuplicates,
                                                                HashSet<long> allDuplicateCheckedIds)
        {
            if (withDuplicates.ContainsKey(primartyEntity))
            {
                withDuplicates[primartyEntity].Add(item);
            }
            else
            {
                withDuplicates.Add(primartyEntity, new List<object> { item });
            }

            if (allDuplicateCheckedIds != null)
            {
                //order is important because we might have subsequent calls for reassess so we check that primary was not already added, evenm when it was not equal to any other
                if (!allDuplicateCheckedIds.Contains(item.Id.GetIdValue()))
                {
                    allDuplicateCheckedIds.Add(item.Id.GetIdValue());
                }

                if (!allDuplicateCheckedIds.Contains(primartyEntity.UPI.ElementIdWrapper.ElementIdInt))
                {
                    allDuplicateCheckedIds.Add(primartyEntity.UPI.ElementIdWrapper.ElementIdInt);
                }
            }
        }

        /// <summary>
        /// Subclasses override this to find the element for an identifier; this base version always
        /// returns null.
        /// </summary>
        protected virtual PrimaryElementType GetMatchingElementFromDocument(Document document, bool isMainDocument,
                                                                            PropertyIdentifier propertyIdentifier,
                                                                            bool isForDestination,
                                                                            DocumentEntityManagerBase documentEntityManager,
                                                                            bool inScopeOnly)
        {
            return default;
        }

        #region DoesMappingNeedFamilyTraversal

        //In here check only for that subset

        public override bool DoesMappingNeedFamilyTraversal (IEnumerable<IPropertyItem> entitiesToProcess, IDocumentWrapper forDocumentWrapper,
                                                                Func<IPropertyItem, bool> customEntityFilterPredicate = null)
        {
            // Delegates to the shared extension, using the Revit document behind the given
            // wrapper.
            return entitiesToProcess.DoesMappingNeedFamilyTraversalGeneric(forDocumentWrapper.GetRevitDocument(),
                customEntityFilterPredicate);
        }

        #endregion

        #region Independent methods

        /// <summary>
        /// Name-based lookup for the five leaf types; any other property type returns null. Load
        /// classifications pass an extra true flag to their lookup.
        /// </summary>
        public static object GetMatchingLeafTypeElementFromDocument(PropertyType propertyType, Document document, string name)
        {
            switch (propertyType)
            {
                case  MelreNix.Model.PropertyType.FillPattern:
                    return SoapFillPatternsGroupItem.GetMatchingElementFromDocument(document, name);
                case MelreNix.Model.PropertyType.LinePattern:
                    return SoapLinePatternsGroupItem.GetMatchingElementFromDocument(document, name);
                case MelreNix.Model.PropertyType.Material:
                    return SoapMaterialsGroupItem.GetMatchingElementFromDocument(document, name);
                case MelreNix.Model.PropertyType.LoadClassification:
                    return SoapLoadClassificationGroupItem.GetMatchingElementFromDocument(document, true, name);
                case MelreNix.Model.PropertyType.ViewFilter:
                    return SoapViewFilterGroupItem.GetMatchingElementFromDocument(document, name);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Identifier-based version of the dispatch. It also reports how many matches were found
        /// when case is ignored; unsupported types return null with a count of 0.
        /// </summary>
        public static object GetMatchingLeafTypeFromDocument(PropertyType propertyType, Document document, bool isMainDocumnet,
                                                                PropertyIdentifier propertyIdentifier, bool ignoreCase,
                                                                out int numberOfMatchForIgnoreCase,
                                                                DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // Starting at 0 gives the out parameter a value when no case matches.
            var newNumberOfMatchForIgnoreCase = 0;
            object entityToEmit = null;

            switch (propertyType)
            {
                case MelreNix.Model.PropertyType.FillPattern:
                    entityToEmit = SoapFillPatternsGroupItem.GetMatchingFillPatternFromDocument(document, isMainDocumnet,
                        propertyIdentifier, ignoreCase, out newNumberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                    break;
                case MelreNix.Model.PropertyType.LinePattern:
                    entityToEmit = SoapLinePatternsGroupItem.GetMatchingLinePatternFromDocument(document, isMainDocumnet,
                        propertyIdentifier, ignoreCase, out newNumberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                    break;
                case MelreNix.Model.PropertyType.Material:
                    entityToEmit = SoapMaterialsGroupItem.GetMatchingMaterialFromDocument(document, isMainDocumnet, propertyIdentifier, ignoreCase, out newNumberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                    break;
                case MelreNix.Model.PropertyType.LoadClassification:
                    entityToEmit = SoapLoadClassificationGroupItem.GetMatchingLoadClassificationFromDocument(document, isMainDocumnet,
                        propertyIdentifier, ignoreCase, out newNumberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                    break;
                case MelreNix.Model.PropertyType.ViewFilter:
                    entityToEmit = SoapViewFilterGroupItem.GetMatchingViewFilterTypeFromDocument(document, isMainDocumnet, propertyIdentifier,
                        ignoreCase, out newNumberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                    break;
            }

            numberOfMatchForIgnoreCase = newNumberOfMatchForIgnoreCase;
            return entityToEmit;
                
        }

        /// <summary>
        /// Adds an entity to the duplicate group that already lists its element or category id. Its
        /// list gets the other group members plus the group's owner, so the relation can be
        /// enumerated from either side.
        /// </summary>
        protected static void AddScannedDuplicateElements(Dictionary<IPropertyItem, List<object>> withDuplicates, IPropertyItem entity,
                                                        PropertyType propertyType)
        {
            // As in FindMatchingDuplicates, an existing property type is not overwritten.
            if (!entity.PropertyType.HasValue)
            {
                entity.PropertyType = propertyType;
            }

            // Groups are compared by id, not by object, so an element found under any key's list
            // matches; the first such list is used.
            var duplicatesList = withDuplicates.Values.FirstOrDefault(x => x.Select(y => y.GetElementOrCategoryId())
                .Contains(entity.GetElementOrCategoryId()));

            if (duplicatesList != null)
            {
                IPropertyItem other = null;
                // The owner is found by reference equality on the list instance; if several keys
                // shared that instance, the last one would be kept.
                foreach (var duplicatesSet in withDuplicates)
                {
                    //we want to find who is also inside list just to get that entity as well, for enumeration purposes
                    if (duplicatesSet.Value == duplicatesList)
                    {
                        other = duplicatesSet.Key;
                    }
                }

                if (other != null)
                {
                    // Union drops repeated objects, and the Where removes the entity itself so an
                    // entity is never listed as its own duplicate. Ids are read through the
                    // element-or-category getter, so category items are compared as well.
                    var elementsToAdd = duplicatesList
                        .Union(new List<object> { other.GetRevitElementOrCategory(entity.Context?.DocumentEntityManager.DocumentWrapper.GetRevitDocument()) })
                        .Where(x => x.GetElementOrCategoryId() != entity.GetElementOrCategoryId()).ToList();
                    // An existing entry gets the new elements appended; otherwise a new list is
                    // created for the entity.
                    if (withDuplicates.ContainsKey(entity))
                    {
                        withDuplicates[entity].AddRange(elementsToAdd);
                    }
                    else
                    {
                        var duplicatesWithOthers = new List<object>();
                        duplicatesWithOthers.AddRange(elementsToAdd);
                        withDuplicates.Add(entity, duplicatesWithOthers);
                    }
                }
            }
        }

        #endregion
    }
}
