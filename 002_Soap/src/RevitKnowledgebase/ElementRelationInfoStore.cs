/*
 * Keeps an in-memory record of which Revit or cloud elements use which other elements, and drives
 * the scans that fill it. Each element seen gets one RelationOverview in a dictionary, holding a
 * consumed set (what it uses), a consumer set (what uses it) and the relationship tuples it owns
 * as the user. The add and remove methods update both sides of a relation and raise change events
 * for listeners. Status flags (complete, limited, ladder-checked) mark which consumer lists can be
 * trusted, and the static EnsureUsage methods rescan items whose lists cannot yet be. Family scan
 * results are cached separately by family name and are used to skip families already scanned.
 */
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using static Soap.NewDocLoader.Entity.RevitEntity;
using Soap.NewDocLoader.Explorer;
using Soap.ProgressDialogs;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Store of element relations plus family scan results, shared by the scan managers and the
    /// property UI. Clone gives a shallow copy, so a clone and its source share both dictionaries.
    /// </summary>
    [Serializable]
    public class ElementRelationInfoStore
    {
        /// <summary>
        /// Raised with the element's UPI and its consumer set. Reset and the one-argument public
        /// overload pass null as the set.
        /// </summary>
        public event ElementRelationCacheChangedHandler ElementConsumerListUpdated;
        /// <summary>
        /// Raised with the element's UPI and its consumed set, whether or not that set is complete.
        /// </summary>
        public event ElementRelationCacheChangedHandler ElementConsumedListUpdated;

        /// <summary>
        /// A live view over the dictionary keys, not a snapshot. Enumerating it while relations are
        /// added or removed throws, as for any Dictionary key collection.
        /// </summary>
        public IEnumerable<RelatedElementInfo> CachedElementInfo => ElementRelationOverviewDictionary.Keys;
        /// <summary>
        /// Set through SetRelationInfoCompleteStatus and cleared by Reset. Setting it to false does
        /// not reset the status of sets that are already marked complete.
        /// </summary>
        public bool IsRelationInfoComplete { get; private set; }

        /// <summary>
        /// Clears all relations and family scan info, then tells listeners that every element that
        /// had a Revit UPI now has no consumer data. The event is raised with a null set.
        /// </summary>
        public void Reset()
        {
            // The UPIs are collected before the Clear, because the keys they come from are gone
            // after it. Cloud-only entries have no Revit UPI, so they are skipped.
            var upis = (from x in CachedElementInfo.Select(x => x?.RevitObject?.UPI)
                        where x != null
                        select x).ToList();
            ElementRelationOverviewDictionary.Clear();
            FamilyScanInfo.Clear();

            upis.ForEach(x => RaiseElementConsumerListUpdatedEvent(x));
            IsRelationInfoComplete = false;
        }

        /// <summary>
        /// Presizes the relation dictionary. The new dictionary keeps the same key comparer.
        /// </summary>
        public void SetDictionaryCapacity(int size)
        {
            // The dictionary is replaced only while it is empty, so calling this after relations
            // were added has no effect and loses nothing.
            if (!HasData)
            {
                ElementRelationOverviewDictionary = new Dictionary<RelatedElementInfo, RelationOverview>(size, RelatedElementInfoEqualityComparer.Instance);
            }
        }

        /// <summary>
        /// Returns the overview for an element and creates an empty one when none exists. The
        /// getters that call this therefore add entries as a side effect. Returns null when the
        /// store is disabled.
        /// </summary>
        private RelationOverview EnsureRelationOveriew(RelatedElementInfo elementInfo)
        {
            if (!IsEnabled) return null;

            RelationOverview rel = null;

            RelatedElementInfo existingElementInfo = null;

            // With the custom comparer, a different RelatedElementInfo instance that compares
            // equal finds the stored entry. The lookup then goes through the element info that the
            // stored overview holds.
            if (ElementRelationOverviewDictionary.ContainsKey(elementInfo))
            {
                existingElementInfo = ElementRelationOverviewDictionary[elementInfo]?.ElementInfo;
            }

            if (existingElementInfo != null)
            {
                rel = ElementRelationOverviewDictionary[existingElementInfo];
            }
            else
            {
                // The new overview is keyed by the info that was passed in. Later lookups with
                // equal infos reach this same overview.
                var nodeNew = new RelationOverview(elementInfo);
                ElementRelationOverviewDictionary.Add(elementInfo, nodeNew);
                rel = nodeNew;
            }
            return rel;
        }

        /// <summary>
        /// Returns the element's "uses" side, creating the overview if it is missing.
        /// </summary>
        private RelationDetailSet EnsureConsumedSet_INTEGRATED(RelatedElementInfo elementInfo)
        {
            if (!IsEnabled) return null;
            return EnsureRelationOveriew(elementInfo).ConsumedSet_INTEGRATED;
        }

        /// <summary>
        /// Returns the element's "used by" side, creating the overview if it is missing. Returns
        /// null when the store is disabled.
        /// </summary>
        private RelationDetailSet EnsureConsumerSet_INTEGRATED(RelatedElementInfo elementInfo)
        {
            if (!IsEnabled) return null;
            return EnsureRelationOveriew(elementInfo)?.ConsumerSet_INTEGRATED;
        }


        /// <summary>
        /// Called once a scan pass ends. The two flags are independent, so a pass can mark the
        /// lists complete without marking the ladder check as done, or the other way round.
        /// </summary>
        public void SetRelationInfoCompleteStatus(bool isComplete, bool ladderCheckDone)
        {
            IsRelationInfoComplete = isComplete;
            if (isComplete)
            {
                SetAllElementRelationOverviewToComplete();
            }
            if (ladderCheckDone)
            {
                SetAllRelationSetAsLadderChecked();
            }
        }

        /// <summary>
        /// Marks both sets of every overview as complete, then raises the consumer event for each
        /// one. Because that event fires only for complete consumer sets, listeners hear about
        /// elements whose lists were partial until now.
        /// </summary>
        public void SetAllElementRelationOverviewToComplete()
        {
            // ToList takes a snapshot of the values, so event handlers that add overviews do not
            // break the loop.
            ElementRelationOverviewDictionary.Values.ToList().ForEach(x =>
            {
                x.SetRelationSetsCompleteStatus(true);
                RaiseElementConsumerListUpdatedEvent(x);
            });
        }

        public void SetAllRelationSetAsLadderChecked()
        {
            // Runs over a snapshot of all overviews, as SetAllElementRelationOverviewToComplete
            // does, and sets the ladder-checked flag on each one.
            ElementRelationOverviewDictionary.Values.ToList().ForEach(x => x.SetRelationSetAsLadderChecked());
        }

        /// <summary>
        /// Flags the consumer list of a used element as limited, that is, not the full list.
        /// IsConsumerListComplete_withLadder then reports false for it. Passing false clears the
        /// flag. An entry is created if the element is not yet known.
        /// </summary>
        public void MarkUsedSetAsLimited(RelatedElementInfo usedElementInfo, bool marksAsLimited = true)
        {
            if (!IsEnabled) return;
            EnsureConsumerSet_INTEGRATED(usedElementInfo).IsSetLimited = marksAsLimited;
        }

        /// <summary>
        /// Finds the user's tuple whose Used side equals the given element under the shared
        /// comparer, then takes it out of the user's tuple list. Returns the removed tuple so the
        /// caller can drop it from both sets. Returns null when there is no such tuple.
        /// </summary>
        private RelationshipTuple RemoveRelationshipRecord_INTEGRATED(RelationOverview userRelationOverview, RelatedElementInfo used)
        {
            if (!IsEnabled) return null;

            var existingRelationRecord = userRelationOverview.RelationshipTuples_INTEGRATED.FirstOrDefault(x => RelatedElementInfoEqualityComparer.Instance.Equals(x.Used, used));

            if (existingRelationRecord != null)
            {
                userRelationOverview.RelationshipTuples_INTEGRATED.Remove(existingRelationRecord);
                return existingRelationRecord;
            }
            return null;
        }

        /// <summary>
        /// Returns the user's tuple for this used element and creates one only when none exists.
        /// The detail passed in is used only when a tuple is created; an existing tuple is returned
        /// unchanged. So a user has at most one tuple per used element.
        /// </summary>
        private RelationshipTuple AddOrReplaceRelationshipRecord_INTEGRATED(RelationOverview userRelationOverview, RelatedElementInfo used, RelationDetail relationDetail)
        {
            if (!IsEnabled) return null;

            var existingRelationRecord = userRelationOverview.RelationshipTuples_INTEGRATED.FirstOrDefault(x => RelatedElementInfoEqualityComparer.Instance.Equals(x.Used, used));
            if (existingRelationRecord == null)
            {
                existingRelationRecord = new RelationshipTuple(userRelationOverview.ElementInfo, used, relationDetail);
                userRelationOverview.RelationshipTuples_INTEGRATED.Add(existingRelationRecord);
            }
            return existingRelationRecord;
        }

        /// <summary>
        /// Records several used elements for one user in a single pass. Each used element's
        /// consumer set is updated one by one. The user's consumed set gets all new tuples at once,
        /// followed by one consumed event.
        /// </summary>
        public void AddRelation_INTEGRATED(Autodesk.Revit.DB.Document document, RelatedElementInfo user, IEnumerable<Tuple<RelatedElementInfo, RelationDetail>> usedElementDetails)
        {
            if (!IsEnabled) return;

            if (usedElementDetails != null && usedElementDetails.Any())
            {
                // Keeps each tuple only once. Example: for details [(A,d1),(A,d2),(B,d3)], A first
                // yields tuple T1, which is added to A's consumer set. The second A returns T1
                // again and is skipped. B yields T2. The user's consumed set then receives
                // [T1,T2].
                var tupleList = new List<RelationshipTuple>();

                var userRelationOverview = EnsureRelationOveriew(user);

                foreach (var property in usedElementDetails)
                {
                    var tup = AddOrReplaceRelationshipRecord_INTEGRATED(userRelationOverview, property.Item1, property.Item2);

                    if (!tupleList.Contains(tup))
                    {
                        tupleList.Add(tup);

                        var usedRelationOverview = EnsureRelationOveriew(property.Item1);
                        // The used element's consumer set and the user's consumed set hold the
                        // same tuple object. RemoveRelation relies on this to remove it from both
                        // sides.
                        usedRelationOverview.ConsumerSet_INTEGRATED.AddToList(tup);
                        RaiseElementConsumerListUpdatedEvent(usedRelationOverview);
                        usedRelationOverview.RefreshComparitiveValues();
                    }
                }
                userRelationOverview.ConsumedSet_INTEGRATED.AddToList(tupleList);

                RaiseElementConsumedListUpdatedEvent(userRelationOverview);
                userRelationOverview.RefreshComparitiveValues();
            }
        }

        /// <summary>
        /// Public trigger for callers outside the store. It passes no set, and it does nothing for
        /// a null UPI.
        /// </summary>
        public void RaiseElementConsumerListUpdatedEvent(UniversalPropertyInfo upi)
        {
            if (upi != null)
            {
                ElementConsumerListUpdated?.Invoke(upi, null);
            }
        }

        public void RaiseElementConsumerListUpdatedEvent(UniversalPropertyInfo upi, RelationDetailSet relationDetailSet)
        {
            if (upi != null)
            {
                ElementConsumerListUpdated?.Invoke(upi, relationDetailSet);
            }
        }


        /// <summary>
        /// Works out a UPI for the overview: the Revit object's UPI first, and otherwise one built
        /// from the cloud object. The event is raised only when the consumer set is complete, so
        /// listeners never receive a partial consumer list through this path.
        /// </summary>
        private void RaiseElementConsumerListUpdatedEvent(RelationOverview userItemOverview)
        {
            var upi = userItemOverview.ElementInfo?.RevitObject?.UPI;
            if (upi == null)
            {
                if (userItemOverview.ElementInfo?.IsCloudObject == true)
                {
                    upi = UniversalPropertyInfo.Create(userItemOverview.ElementInfo.CloudObject);
                }
            }

            if (upi != null && userItemOverview.ConsumerSet_INTEGRATED.IsSetComplete)
            {
                ElementConsumerListUpdated?.Invoke(upi, userItemOverview.ConsumerSet_INTEGRATED);
            }
        }

        /// <summary>
        /// Uses the same UPI fallback as the consumer variant. It raises the event for any consumed
        /// set, complete or not.
        /// </summary>
        public void RaiseElementConsumedListUpdatedEvent(RelationOverview userItemOverview)
        {
            var upi = userItemOverview.ElementInfo?.RevitObject?.UPI;
            if (upi == null)
            {
                if (userItemOverview.ElementInfo?.IsCloudObject == true)
                {
                    upi = UniversalPropertyInfo.Create(userItemOverview.ElementInfo.CloudObject);
                }
            }

            if (upi != null)
            {
                ElementConsumedListUpdated?.Invoke(upi, userItemOverview.ConsumedSet_INTEGRATED);
            }
        }

        /// <summary>
        /// Removes the relation between one user and one used element from the user's tuple list,
        /// the user's consumed set and the used element's consumer set. Both change events are
        /// raised. An overview is created for the user even when nothing is removed.
        /// </summary>
        public void RemoveRelation(RelatedElementInfo user, RelatedElementInfo used)
        {
            if (!IsEnabled) return;

            var userItemOverview = EnsureRelationOveriew(user);
            var item = RemoveRelationshipRecord_INTEGRATED(userItemOverview, used);
            if (item != null)
            {
                userItemOverview.ConsumedSet_INTEGRATED.RemoveFromList(item);
                RaiseElementConsumedListUpdatedEvent(userItemOverview);

                var usedItemOverview = EnsureRelationOveriew(used);
                usedItemOverview.ConsumerSet_INTEGRATED.RemoveFromList(item);

                RaiseElementConsumerListUpdatedEvent(usedItemOverview);
            }
        }

        /// <summary>
        /// Adds or reuses the tuple for one user and one used element. Both sides are updated, and
        /// their events are raised and their comparison values refreshed. The tuple is returned so
        /// callers can read or adjust its detail. Returns null when the store is disabled.
        /// </summary>
        public RelationshipTuple AddRelation_INTEGRATED(Autodesk.Revit.DB.Document document, RelatedElementInfo user, RelatedElementInfo used, RelationDetail relationDetail)
        {
            if (!IsEnabled) return null;

            var userItemOverview = EnsureRelationOveriew(user);
            var item = AddOrReplaceRelationshipRecord_INTEGRATED(userItemOverview, used, relationDetail);
            userItemOverview.ConsumedSet_INTEGRATED.AddToList(item);

            RaiseElementConsumedListUpdatedEvent(userItemOverview);
            userItemOverview.RefreshComparitiveValues();


            var usedItemOverview = EnsureRelationOveriew(used);
            usedItemOverview.ConsumerSet_INTEGRATED.AddToList(item);

            RaiseElementConsumerListUpdatedEvent(usedItemOverview);
            usedItemOverview.RefreshComparitiveValues();

            return item;
        }

        /// <summary>
        /// Checks whether a family with this name has scan info. Names are compared as
        /// case-sensitive strings, since the dictionary uses the default comparer.
        /// </summary>
        public bool HasFamilyInfo(string familyName)
        {
            return FamilyScanInfo?.ContainsKey(familyName) == true;
        }

        /// <summary>
        /// Keyed by family name, so a later scan of a family with the same name overwrites the
        /// earlier result.
        /// </summary>
        public void AddOrReplaceFamilyScanInfo(string familyName, ExternalRootFamilyScanInfo rootFamilyScanInfo)
        {
            if (FamilyScanInfo.ContainsKey(familyName))
            {
                FamilyScanInfo[familyName] = rootFamilyScanInfo;
            }
            else
            {
                FamilyScanInfo.Add(familyName, rootFamilyScanInfo);
            }
        }

        /// <summary>
        /// A consumer list counts as trustworthy only when it is not limited, is marked complete
        /// and has had its ladder check done. EnsureUsageForGivenProperties rescans elements for
        /// which this returns false.
        /// </summary>
        public bool IsConsumerListComplete_withLadder(RelatedElementInfo elementInfo)
        {
            if (!IsEnabled) return false;

            var cosumerDataSet = EnsureConsumerSet_INTEGRATED(elementInfo);
            return !cosumerDataSet.IsSetLimited && cosumerDataSet.IsSetComplete && cosumerDataSet.IsLadderCheckComplete;
        }

        /// <summary>
        /// Unlike the _ifExists getters, this creates an empty overview for an unknown element.
        /// </summary>
        public RelationOverview GetRelationOverview(RelatedElementInfo elementInfo)
        {
            if (!IsEnabled) return null;

            return EnsureRelationOveriew(elementInfo);
        }

        /// <summary>
        /// Goes through every user's tuples and keeps those whose used element has the requested
        /// property type and passes the detail filter. Each match is wrapped in a new
        /// RelationResult. The query is lazy, so it reads the dictionary each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<RelationResult> GetAllConsumedValues_INTEGRATED(PropertyType propertyType)
        {
            if (!IsEnabled) return null;

            return ElementRelationOverviewDictionary.SelectMany(e => e.Value.RelationshipTuples_INTEGRATED).Where(x => x.Used != null && x.Used.PropertyType == propertyType && RelationDetail.filterForPassedValidORFamEntries_tuple(x)).Select(x => new RelationResult(x, true));
        }

        /// <summary>
        /// Builds the element info from a raw consuming object and then reads that element's
        /// consumed set, creating an entry if needed.
        /// </summary>
        public RelationDetailSet GetAllUsedValuesByConsumingElement_INTEGRATED(Autodesk.Revit.DB.Document document, object consumingElement)
        {
            if (!IsEnabled) return null;

            var relatedElementInfo = RelatedElementInfo.Create(document, consumingElement, true);
            return GetAllUsedValuesByConsumingElement_INTEGRATED(document, relatedElementInfo);
        }

        public RelationDetailSet GetAllUsedValuesByConsumingElement_INTEGRATED(Autodesk.Revit.DB.Document document, RelatedElementInfo relatedElementInfo)
        {
            if (!IsEnabled) return null;

            return EnsureRelationOveriew(relatedElementInfo).ConsumedSet_INTEGRATED;
        }


        /// <summary>
        /// Finds what an element uses by scanning the consumer set of every element, rather than
        /// reading the element's own consumed set. Entries are matched with the == operator on
        /// RelatedElementInfo, not with the dictionary's comparer. Each match becomes a new
        /// RelationResult built from its tuple.
        /// </summary>
        public List<RelationResult> GetAllUsedValuesByConsumingElement_Query(Autodesk.Revit.DB.Document document, RelatedElementInfo relatedElementInfo)
        {
            if (!IsEnabled) return null;

            var resultList = ElementRelationOverviewDictionary.SelectMany(x => x.Value.ConsumerSet_INTEGRATED.RelationResultList.Where(y => RelationDetail.filterForPassedORFamEntries(y) && y.RelatedElementInfo == relatedElementInfo)).Select(x => new RelationResult(x.RelationTuple, true)).ToList();

            return resultList;
        }

        /// <summary>
        /// A read-only lookup: it returns null for an unknown element and never adds an entry.
        /// </summary>
        public RelationDetailSet GetAllConsumerForElement_ifExists(Autodesk.Revit.DB.Document document, RelatedElementInfo usedElementInfo)
        {
            if (!IsEnabled) return null;

            if (ElementRelationOverviewDictionary.ContainsKey(usedElementInfo))
            {
                return ElementRelationOverviewDictionary[usedElementInfo]?.ConsumerSet_INTEGRATED;
            }
            return null;
        }

        /// <summary>
        /// A read-only lookup for the consumed side: it returns null for an unknown element.
        /// </summary>
        public RelationDetailSet GetAllConsumedForElement_ifExists(Autodesk.Revit.DB.Document document, RelatedElementInfo userElementInfo)
        {
            if (!IsEnabled) return null;

            if (ElementRelationOverviewDictionary.ContainsKey(userElementInfo))
            {
                return ElementRelationOverviewDictionary[userElementInfo]?.ConsumedSet_INTEGRATED;
            }
            return null;
        }

        /// <summary>
        /// Unlike GetAllConsumerForElement_ifExists, this creates an entry for an unknown element,
        /// so callers always receive a set while the store is enabled.
        /// </summary>
        public RelationDetailSet GetAllConsumerForElement_INTEGRATED(Autodesk.Revit.DB.Document document, RelatedElementInfo usedElementInfo)
        {
            if (!IsEnabled) return null;

            return EnsureConsumerSet_INTEGRATED(usedElementInfo);
        }

        /// <summary>
        /// Lists families that use at least one service entry. IsApplied is true when any of a
        /// family's consumed relations is applied. The result is lazy, and it is null only when the
        /// dictionary is null.
        /// </summary>
        public IEnumerable<FamilyInfoAndUsageLevel> GetFamilyRelatedElementInfoAndUsageLevel()
        {
            if (ElementRelationOverviewDictionary == null) return null;

            return ElementRelationOverviewDictionary.Where(x => x.Key?.IsFamily == true).Where(x => x.Value?.ConsumedSet_INTEGRATED?.RelationServiceEntries?.Any() == true).Select(x => new FamilyInfoAndUsageLevel() { FamilyRelationOverview = x.Value, IsApplied = x.Value.ConsumedSet_INTEGRATED.AnyIsApplied() });
        }

        /// <summary>
        /// Returns the scanned file path for a family, looked up by the family's name. Returns null
        /// for non-family infos and for families not scanned yet. EnsureUsageForGivenProperties
        /// uses a null or empty result to pick the families it still needs to scan.
        /// </summary>
        public string GetPathForFamily(RelatedElementInfo familyElementInfo)
        {
            if (familyElementInfo?.IsFamily == true)
            {
                var familyName = (familyElementInfo.MainObject as Autodesk.Revit.DB.Family).Name;
                if (FamilyScanInfo.ContainsKey(familyName))
                {
                    return FamilyScanInfo[familyName].FamilyPathName;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the list of families that use the given entities, with one entry per family and
        /// an applied flag. Each entry is also paired with the matching external family entity of
        /// the document. Returns an empty list when the document is null or there are no entities.
        /// </summary>
        public List<FamilyInfoAndUsageLevel> GetFamiliesForMappedEntities(Autodesk.Revit.DB.Document document, DocumentEntityManagerBase dem, IEnumerable<Soap.GuardianPropertyContract.IPropertyItem> entitiesToCheck, bool includeChildUsageForFamilies = false)
        {
            var familyWithUsage = new List<FamilyInfoAndUsageLevel>();
            if (document != null && entitiesToCheck != null && entitiesToCheck.Any())
            {
                foreach (var entity in entitiesToCheck)
                {
                    // The key is built from the entity's element or category id. A disabled store
                    // makes the consumer lookup below return null.
                    var entityKey = RelatedElementInfo.Create(document, entity.GetElementOrCategoryId(), true);
                    IEnumerable<RelationResult> usedFamilies = null;
                    // A root external family (not a family symbol) can report usage through its
                    // child usage details. Those results are reduced to one per family with
                    // DistinctBy.
                    if (includeChildUsageForFamilies && entity.PropertyType is PropertyType.ExternalFamily && !entity.UPI.IsFamilySymbol)
                    {
                        usedFamilies = entity?.UsageDetails?.GetUsageRelationResultList(entity, true)?.Where(x => x.RelatedElementInfo.IsFamily && RelationDetail.filterForPassedORFamEntries(x)).WhereNN()?.DistinctBy(x => x.RelatedElementInfo);
                    }
                    else
                    {
                        // The default path takes family consumers of the entity from the store,
                        // keeping only those that pass the detail filter.
                        usedFamilies = GetAllConsumerForElement_INTEGRATED(document, entityKey)?.RelationResultList?.Where(x => x.RelatedElementInfo.IsFamily && RelationDetail.filterForPassedORFamEntries(x));
                    }

                    // A family already in the result only has IsApplied raised to true, never
                    // lowered. So one applied use marks the family applied even when other uses
                    // are not. Missing usage details or a disabled store give no families.
                    foreach (var fam in usedFamilies ?? Enumerable.Empty<RelationResult>())
                    {
                        var existingFamWithUsage = familyWithUsage?.FirstOrDefault(x => RelatedElementInfoEqualityComparer.Instance.Equals(x.FamilyRelationOverview?.ElementInfo, fam.RelatedElementInfo));
                        // Creates the family's overview if it is missing, so the entry added below
                        // always has an overview while the store is enabled.
                        var entityFamilyOverview = GetRelationOverview(fam.RelatedElementInfo);

                        if (existingFamWithUsage != null)
                        {
                            if (fam.RelationDetail.IsApplied)
                            {
                                existingFamWithUsage.IsApplied = true;
                            }
                        }
                        else
                        {
                            // The document entity is matched by comparing its name with the
                            // family's Revit object name, skipping family symbols. RelatedEntity
                            // is null when no name matches.
                            var matchingExtFamilyEntitiyFromModel = dem.GetExternalFamiliesEntities(true).Where(x => x.UPI?.IsFamilySymbol != true).FirstOrDefault(x => string.Equals(((IPropertyBaseItem)x).Name, entityFamilyOverview.ElementInfo.RevitObject.GetName()));
                            familyWithUsage.Add(new FamilyInfoAndUsageLevel() { FamilyRelationOverview = entityFamilyOverview, IsApplied = fam.RelationDetail.IsApplied, RelatedEntity = matchingExtFamilyEntitiyFromModel });
                        }
                    }

                    ////// Scan for loadable families
                    if (entity.PropertyType is PropertyType.ExternalFamily && entity.UPI != null && !entity.UPI.IsFamilySymbol && entity.IsMapped && !entity.IsCleanupMapping)
                    {
                        // A mapped, non-cleanup external family also counts the family its mapping
                        // destination resolves to. If that cannot be resolved, the entity's own
                        // element is used while it is still valid.
                        var mappedIDResult = SoapExternalFamiliesGroupItem.GetMatchingExternalFamilyFromDocument(document, true, entity.MappingContainer.MappingInfo.DestinationPropertyIdentifier, false, out _, dem, false);
                        if (mappedIDResult != null)
                        {
                            AddToFamilyUsage(document, dem, familyWithUsage, mappedIDResult);
                        }
                        else
                        {
                            var foundEntityDerivedId = document.GetElement(entity.GetElementOrCategoryId());

                            if (foundEntityDerivedId?.IsValidObject == true)
                            {
                                AddToFamilyUsage(document, dem, familyWithUsage, foundEntityDerivedId);
                            }

                        }
                    }
                }
            }
            return familyWithUsage;
        }

        /// <summary>
        /// Adds the family of a mapped destination as applied, unless that family already has an
        /// entry. An existing entry is left unchanged, even when its IsApplied is false.
        /// </summary>
        private void AddToFamilyUsage(Autodesk.Revit.DB.Document document, DocumentEntityManagerBase dem, List<FamilyInfoAndUsageLevel> familyWithUsage, Autodesk.Revit.DB.Element revitItem)
        {
            // Building the info with PropertyType.ExternalFamily lets it compare equal to family
            // entries collected earlier through the shared comparer.
            var famREI = RelatedElementInfo.Create(document, revitItem, true, PropertyType.ExternalFamily);
            var existingFamWithUsage = familyWithUsage?.FirstOrDefault(x => RelatedElementInfoEqualityComparer.Instance.Equals(x.FamilyRelationOverview?.ElementInfo, famREI));
            var entityFamilyOverview = GetRelationOverview(famREI);

            if (existingFamWithUsage == null)
            {
                var matchingExtFamilyEntitiyFromModel = dem.GetExternalFamiliesEntities(true).Where(x => x.UPI?.IsFamilySymbol != true).FirstOrDefault(x => string.Equals(((IPropertyBaseItem)x).Name, entityFamilyOverview.ElementInfo.RevitObject.GetName()));
                familyWithUsage.Add(new FamilyInfoAndUsageLevel() { FamilyRelationOverview = entityFamilyOverview, IsApplied = true, RelatedEntity = matchingExtFamilyEntitiyFromModel });
            }
        }

        /// <summary>
        /// A shallow copy: the relation and family dictionaries and the event handlers are shared
        /// with the original, so changes through either store show in both.
        /// </summary>
        public ElementRelationInfoStore Clone()
        {
            return base.MemberwiseClone() as ElementRelationInfoStore;
        }

        /// <summary>
        /// For each element whose id is in the list and whose Revit object is still valid,
        /// refreshes the captions of its consumers that are non-Revit or still valid. Nothing is
        /// removed. A null list does nothing.
        /// </summary>
        public void RefreshCaptionsForAllConsumers(IEnumerable<long?> explicitIdsToRemove)
        {
            var allNodes = ElementRelationOverviewDictionary.Keys.ToList();
            var idListToRemove = explicitIdsToRemove?.Where(x => x.HasValue)?.ToList();
            foreach (var node in allNodes)
            {
                if (node.RevitObject != null && node.RevitObject.IsValidObject && idListToRemove != null)
                {
                    // An element without a DerivedId is looked up as -1, so it matches only when
                    // -1 is in the list.
                    if (idListToRemove.Contains(node.RevitObject.DerivedId?.GetIdValue() ?? -1))
                    {
                        ElementRelationOverviewDictionary[node]?.ConsumerSet_INTEGRATED?.RelationResultList?.Where(x => x.RelatedElementInfo.IsNonRevitObjectOrAValid)?.ToList()?.ForEach(x =>
                        {
                            x.RelatedElementInfo?.RefreshCaption();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Moves the consumers recorded for one element to another. When the target's consumer list
        /// is complete, the target's overview takes them. Otherwise the static
        /// AcquireConsumerElements is called with no target. Both overviews are created if missing,
        /// so relationOverviewFrom is null only when the store is disabled.
        /// </summary>
        public void TransferUsages(RelatedElementInfo from, RelatedElementInfo to)
        {
            var relationOverviewFrom = GetRelationOverview(from);

            if (relationOverviewFrom != null)
            {
                var relationOverviewTo = GetRelationOverview(to);

                if (relationOverviewTo?.ConsumerSet_INTEGRATED?.IsSetComplete == true)
                {
                    relationOverviewTo.AcquireConsumerElements(relationOverviewFrom, this);
                }
                else
                {
                    RelationOverview.AcquireConsumerElements(null, relationOverviewFrom, this);
                }
            }
        }

        /// <summary>
        /// Drops entries for deleted or invalid elements and for the given ids, and strips those
        /// ids from the relations that remain. Listeners are told when a remaining element's
        /// consumer list is complete.
        /// </summary>
        public void CleanupForDeleteInvalidAndSuppliedElements(IEnumerable<long?> explicitIdsToRemove)
        {
            // The loop runs over a snapshot of the keys, which lets it remove entries as it goes.
            var allNodes = ElementRelationOverviewDictionary.Keys.ToList();
            var idListToRemove = explicitIdsToRemove?.Where(x => x.HasValue)?.ToList();
            foreach (var node in allNodes)
            {
                // Looks the node up again because an earlier pass of the loop may already have
                // removed an equal key.
                if (ElementRelationOverviewDictionary.TryGetValue(node, out var value))
                {
                    if (node.RevitObject != null)
                    {
                        if (node.RevitObject.IsElement && !node.RevitObject.Element.IsValidObject)
                        {
                            // Consumer captions are refreshed before the entry goes, so the items
                            // that used the deleted element show its new state.
                            value?.ConsumerSet_INTEGRATED?.RelationResultList?.ForEach(x => x.RelatedElementInfo?.RefreshCaption());
                            ElementRelationOverviewDictionary.Remove(node);
                            continue;
                        }
                        else if (node.RevitObject.IsCategory && !node.RevitObject.Category.IsValidObject())
                        {
                            value?.ConsumerSet_INTEGRATED?.RelationResultList?.ForEach(x => x.RelatedElementInfo?.RefreshCaption());
                            ElementRelationOverviewDictionary.Remove(node);
                            continue;
                        }
                        else if (idListToRemove != null)
                        {
                            if (idListToRemove.Contains(node.RevitObject.DerivedId?.GetIdValue() ?? -1))
                            {
                                value?.ConsumerSet_INTEGRATED?.RelationResultList?.ForEach(x => x.RelatedElementInfo?.RefreshCaption());
                                ElementRelationOverviewDictionary.Remove(node);
                                continue;
                            }
                        }
                    }

                    // Reached for kept nodes, including nodes with no Revit object, such as cloud
                    // entries. Relations that point at the removed ids are taken out of both
                    // sides.
                    value.ConsumerSet_INTEGRATED?.RemoveFromList(idListToRemove);
                    value.ConsumedSet_INTEGRATED?.RemoveFromList(idListToRemove);

                    if (node?.RevitObject?.UPI != null)
                    {
                        if (ElementRelationOverviewDictionary[node].ConsumerSet_INTEGRATED?.IsSetComplete == true)
                        {
                            var nodeItemOverview = EnsureRelationOveriew(node);
                            RaiseElementConsumerListUpdatedEvent(nodeItemOverview);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the usage data for the given properties is scanned, and returns false when
        /// the user declines or cancels. Load classification items need a ladder scan. Other items
        /// are rescanned when their consumer list is limited or incomplete. Families that use them
        /// are then scanned, and the family usage counts are aggregated again at the end.
        /// </summary>
        public static bool EnsureUsageForGivenProperties(Window ownerWindow, bool showProgressbar, bool evaluateForConsumedSideAsWell, IEnumerable<IPropertyItem> itemsToEnsure, ElementRelationInfoStore elementRelationInfoToUse, DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse)
        {
            // Cloud documents have no Revit document to scan, so they go through the cloud
            // variant.
            if (demToUse is CloudDocumentEntityManager)
            {
                return EnsureUsageForGivenCloudProperties(ownerWindow, showProgressbar, evaluateForConsumedSideAsWell, itemsToEnsure, elementRelationInfoToUse);
            }

            var dem = demToUse;
            var document = dem?.DocumentWrapper?.GetRevitDocument();
            var elementRelationInfo = elementRelationInfoToUse;
            var isIncomingSide = invocationContextToUse?.IsIncomingContext == true;

            // Picks the load classification items whose consumer set is missing or has no
            // completed ladder check. A null set counts as "not checked".
            var ladderScaningRequiredLCEntityList = itemsToEnsure.Where(x => x.PropertyType == PropertyType.LoadClassification && !(elementRelationInfoToUse.GetAllConsumerForElement_INTEGRATED(document, RelatedElementInfo.Create(document, x.UPI.ElementIdWrapper.ElementId, true))?.IsLadderCheckComplete).GetValueOrDefault(false)).ToList();
            ProgressViewHelper progress = null;
            bool isProgressbarCancelled = false;
            var otherProps = itemsToEnsure.Where(x => x.PropertyType != PropertyType.LoadClassification);
            // Picks the other items whose consumer list IsConsumerListComplete_withLadder does not
            // accept. Only these are rescanned. Items that already pass are skipped.
            var propsForLimitedOrNotScanned = otherProps.Where(x => !elementRelationInfo.IsConsumerListComplete_withLadder(RelatedElementInfo.Create(document, x.GetElementOrCategoryId(), true))).ToList();

            var idsTobeRemovedForLimited = propsForLimitedOrNotScanned.Select(x => x.GetElementOrCategoryId()).ToList();
            // If the user declines the group scan of these ids, that is treated like a cancel, and
            // every later phase is skipped.
            isProgressbarCancelled = !RevitKBManager.GetUserChoiceFor_ConsumerElements_deleteForScope_set_processInGroup(document, elementRelationInfoToUse, idsTobeRemovedForLimited);

            if (!isProgressbarCancelled && ladderScaningRequiredLCEntityList != null && ladderScaningRequiredLCEntityList.Any())
            {
                // Declining the load classification scan ends the method with false at once,
                // without touching the progress state.
                if (RevitKBManager.GetUserChoiceForLoadClassificationScanning())
                {
                    // The ladder scan reports through the shared progress helper of the document
                    // context, not through a new dialog.
                    progress = demToUse.Context.UISettings.ProgressHelper;

                    foreach (var item in ladderScaningRequiredLCEntityList)
                    {
                        RevitKBManager.GetConsumerElements_deleteForScope(item.PropertyType.Value, document, true, demToUse, elementRelationInfo, isIncomingSide, item?.GetElementOrCategoryId(), out _, true, ownerWindow, true);
                        if (evaluateForConsumedSideAsWell)
                        {
                            RevitKBManager.GetConsumedElements(item.PropertyType.Value, item.GetDataObject(), document, true, demToUse, elementRelationInfo, isIncomingSide);
                        }
                        item.RefreshProperty(nameof(IPropertyItem.PropertyUsageCount));

                        if (progress == null)
                        {
                            progress = demToUse.Context.UISettings.ProgressHelper;
                        }
                        // Either a pending cancellation request or a finished cancel stops the
                        // ladder loop and skips the rest of the method.
                        if (progress?.ProgressViewModel.IsCancellationRequested == true || progress?.ProgressViewModel.ProcessCancelled == true)
                        {
                            progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                            isProgressbarCancelled = true;
                            break;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            if (!isProgressbarCancelled)
            {
                var propCount = propsForLimitedOrNotScanned.Count();
                int progressIndex = 0;

                if (!isProgressbarCancelled)
                {
                    if (showProgressbar && propsForLimitedOrNotScanned.Any())
                    {
                        // The cancel callback sets isProgressbarCancelled, so a cancel from the
                        // dialog ends the method with false.
                        progress = ProgressViewHelper.SetupNewProgressDialog(ownerWindow, "Guardian", "", 100, () => { isProgressbarCancelled = true; return true; }, true, false);
                    }
                    // When no new dialog was created, this call uses the progress from the ladder
                    // phase, or shows nothing when progress is null.
                    progress.SetProgress(Properties.Resources.Scanning_selected_properties, "", 0, propCount);
                    // Scans all selected ids in one grouped call first. The per-item loop below
                    // then refines each item.
                    RevitKBManager.GetConsumerElements_deleteForScope_set_processInGroup(document, true, demToUse, elementRelationInfoToUse, isIncomingSide, idsTobeRemovedForLimited, out var _, progress);

                    foreach (var item in propsForLimitedOrNotScanned)
                    {
                        progress?.SetProgress("Scanning mapped properties", SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(item.PropertyType), ++progressIndex, propCount);
                        if (progress?.IsCancelledByUser() == true)
                        {
                            progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                            break;
                        }

                        // For a root external family on a workset, the family's workset must be
                        // checked out first. If the checkout fails, the method stops and returns
                        // false.
                        if (item.PropertyType == PropertyType.ExternalFamily && item.UPI != null && !item.UPI.IsFamilySymbol)
                        {
                            var fam = document.GetElement(item.GetElementOrCategoryId()) as Autodesk.Revit.DB.Family;
                            var workset = fam?.WorksetId;
                            // Families with no workset, or with the invalid workset id, skip the
                            // checkout.
                            if (workset != null && workset.IntegerValue != Autodesk.Revit.DB.ElementId.InvalidElementId.GetIdValue() && !RevitUtils.CheckoutFamilyWorkset(document, fam))
                            {
                                progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                                return false; // user cancelled
                            }
                        }

                        RevitKBManager.GetConsumerElements_deleteForScope(item.PropertyType.Value, document, true, demToUse, elementRelationInfo, isIncomingSide, item?.GetElementOrCategoryId(), out _, true, null, false);
                        if (item.PropertyType == PropertyType.ExternalFamily && item.UPI != null && !item.UPI.IsFamilySymbol)
                        {
                            // A root family's usage count is the sum of its children, so it is
                            // aggregated again after its own scan.
                            item.AggregateChildrenPropertyUsageCount();
                        }
                        if (evaluateForConsumedSideAsWell)
                        {
                            RevitKBManager.GetConsumedElements(item.PropertyType.Value, item.GetDataObject(), document, true, demToUse, elementRelationInfo, isIncomingSide);
                        }
                        item.RefreshProperty(nameof(IPropertyItem.PropertyUsageCount));
                    }

                    if (progress?.IsCancelledByUser() != true)
                    {
                        System.Collections.Generic.List<ElementAndRelationDetail> famUsageList = new List<ElementAndRelationDetail>();
                        // Family usage is gathered for all non-load-classification items, not only
                        // the ones rescanned above, so families used by items that were already
                        // scanned are found too.
                        foreach (var item in otherProps)
                        {
                            var add = RevitKBManager.GetFamilyUsage(document, RelatedElementInfo.Create(document, item.GetElementOrCategoryId(), true), demToUse, elementRelationInfo, isIncomingSide)?.Where(x => x != null);
                            famUsageList.AddRangeSafeUnique(add);
                        }

                        if (progress?.IsCancelledByUser() != true)
                        {
                            // Merges families found through several properties into one entry per
                            // Revit element id.
                            famUsageList = famUsageList.DistinctBy(x => x?.RelatedElementInfo?.RevitObject?.DerivedId).ToList();
                            // Keeps the families with no scanned path. The filter is lazy: Count()
                            // runs it once and the loop below runs it again, so a family whose
                            // scan info was added in the meantime is passed over the second time.
                            var reIelements = famUsageList.Where(x => string.IsNullOrEmpty((elementRelationInfo.GetPathForFamily(x.RelatedElementInfo))));
                            progressIndex = 0;
                            int propTotalCount = reIelements.Count();
                            if (propTotalCount > 0)
                            {
                                try
                                {
                                    // The global flag and the failure handler surround the family
                                    // scans. The finally block clears them even when a scan
                                    // throws.
                                    Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = true;
                                    FailureUtils.RegisterForFailureHandling(document.Application);

                                    foreach (var item in reIelements)
                                    {
                                        var fam = document.GetElement(item.RelatedElementInfo.RevitObject.DerivedId) as Autodesk.Revit.DB.Family;

                                        // Families already scanned under the same name are
                                        // skipped. Skipped families do not advance progressIndex,
                                        // so the bar may end below propTotalCount.
                                        if (fam != null && !elementRelationInfo.HasFamilyInfo(fam.Name))
                                        {
                                            progress?.SetProgress("Scanning Families", fam.Name, ++progressIndex, propTotalCount);

                                            if (progress?.IsCancelledByUser() == true)
                                            {
                                                progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                                                break;
                                            }

                                            GuardianProjectPropertyManager.GatherFamilyInfo(document: document, fam: fam, scanSingleFamilyForUI: false, forcefullyScanFamilyThoroughly: false, elementRelationInfoStore: elementRelationInfo, dem: demToUse, invocationContext: invocationContextToUse, demSettings: uiSettingsToUse);
                                        }
                                    }
                                }
                                finally
                                {
                                    Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = false;
                                    FailureUtils.UnregisterForFailureHandling(document.Application);
                                }
                            }
                        }
                    }

                    // Update FamilityUsage Count for Entity Instance that could have change because of child family scanned
                    foreach (var item in propsForLimitedOrNotScanned)
                    {
                        // Runs even when the family phase was cancelled, so root family counts
                        // include whatever child families were scanned.
                        if (item.PropertyType == PropertyType.ExternalFamily && item.UPI != null && !item.UPI.IsFamilySymbol)
                        {
                            item.AggregateChildrenPropertyUsageCount();
                        }
                    }
                }
            }

            // Cancellation in the middle of a loop only breaks out of it. The final state and the
            // return value come from isProgressbarCancelled, which the dialog callback sets.
            if (!isProgressbarCancelled)
            {
                progress?.ProgressViewModel?.SetProcessSuccessFullyFinished();
            }
            else
            {
                progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
            }
            return !isProgressbarCancelled;
        }

        /// <summary>
        /// The cloud counterpart of EnsureUsageForGivenProperties: every given item is rescanned
        /// through the cloud manager, with no completeness filter and no family scanning. Returns
        /// false only when the dialog callback reports a cancel.
        /// </summary>
        public static bool EnsureUsageForGivenCloudProperties(Window ownerWindow, bool showProgressbar, bool evaluateForConsumedSideAsWell, IEnumerable<IPropertyItem> itemsToEnsure, ElementRelationInfoStore elementRelationInfoToUse)
        {
            var elementRelationInfo = elementRelationInfoToUse;

            ProgressViewHelper progress = null;
            bool isProgressbarCancelled = false;
            if (!isProgressbarCancelled)
            {
                var propCount = itemsToEnsure.Count();
                int progressIndex = 0;

                if (!isProgressbarCancelled)
                {
                    if (showProgressbar && itemsToEnsure.Any())
                    {
                        progress = ProgressViewHelper.SetupNewProgressDialog(ownerWindow, "Guardian", "", 100, () => { isProgressbarCancelled = true; return true; }, true, false);
                    }
                    progress.SetProgress("Scanning selected properties", "", 0, propCount);
                    foreach (var item in itemsToEnsure)
                    {
                        progress?.SetProgress("Scanning mapped properties", SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(item.PropertyType), ++progressIndex, propCount);

                        if (progress?.IsCancelledByUser() == true)
                        {
                            progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
                            break;
                        }

                        // The async cloud query is awaited synchronously with
                        // GetAwaiter().GetResult(). The calling thread waits for each call, and
                        // items are processed one at a time.
                        Soap.CloudProperties.CloudKBManager.GetConsumerCloudPropertiesSetAsync(item.GetCloudProperty(), elementRelationInfo).ConfigureAwait(true).GetAwaiter().GetResult();

                        if (item.PropertyType == PropertyType.ExternalFamily && item.UPI != null && !item.UPI.IsFamilySymbol)
                        {
                            item.AggregateChildrenPropertyUsageCount();
                        }

                        if (evaluateForConsumedSideAsWell)
                        {
                            Soap.CloudProperties.CloudKBManager.GetConsumedCloudPropertiesSetAsync(item.GetCloudProperty(), elementRelationInfo).ConfigureAwait(true).GetAwaiter().GetResult();
                        }
                        item.RefreshProperty(nameof(IPropertyItem.PropertyUsageCount));
                    }
                }

                // Runs after the loop, even when it stopped early, so root family totals reflect
                // whatever children were scanned.
                foreach (var item in itemsToEnsure)
                {
                    if (item.PropertyType == PropertyType.ExternalFamily && item.UPI != null && !item.UPI.IsFamilySymbol)
                    {
                        item.AggregateChildrenPropertyUsageCount();
                    }
                }

            }
            if (!isProgressbarCancelled)
            {
                progress?.ProgressViewModel?.SetProcessSuccessFullyFinished();
            }
            else
            {
                progress?.ProgressViewModel?.SetProcessSuccessFullyCancelled();
            }


            return !isProgressbarCancelled;
        }

        /// <summary>
        /// When the two levels are equal, two is returned, which has the same value.
        /// </summary>
        public static Models.FamilyUsageLevel GetHeigherUsageLevel(Models.FamilyUsageLevel one, Models.FamilyUsageLevel two)
        {
            // The higher the value, the higher the usage level.
            if (one > two)
            {
                return one;
            }
            return two;
        }

        /// <summary>
        /// Finds how strongly one family uses the given mapped entities, in three groups returned
        /// as (family, project, shared). Each group starts at None and can only rise. An applied
        /// use counts as ByUsage, any other use as InFamily.
        /// </summary>
        public static Tuple<Models.FamilyUsageLevel, Models.FamilyUsageLevel, Models.FamilyUsageLevel> GetHighestLevelOfFamilyUsageForEntities(RelatedElementInfo familyRelatedElementInfo, Autodesk.Revit.DB.Document document, IEnumerable<IPropertyItem> AllMappabledEntitiesWithMapping, ElementRelationInfoStore elementRelationInfoStore)
        {
            var newAllMappabledEntitiesWithMapping = AllMappabledEntitiesWithMapping.Select(x => x);

            Models.FamilyUsageLevel familyParam = Models.FamilyUsageLevel.None;
            Models.FamilyUsageLevel projectParam = Models.FamilyUsageLevel.None;
            Models.FamilyUsageLevel sharedParam = Models.FamilyUsageLevel.None;

            RelatedElementInfo famREI = familyRelatedElementInfo;

            // Uses the query variant, which reads consumer sets across the store. A disabled store
            // returns null, and all three levels then stay None.
            var revitUsedEntities = elementRelationInfoStore?.GetAllUsedValuesByConsumingElement_Query(document, famREI);
            if (revitUsedEntities != null)
            {
                foreach (var entity in newAllMappabledEntitiesWithMapping)
                {
                    var entityERI = RelatedElementInfo.Create(document, entity.GetElementOrCategoryId(), true);
                    var entityFound = revitUsedEntities.FirstOrDefault(x => RelatedElementInfoEqualityComparer.Instance.Equals(entityERI, x.RelatedElementInfo));

                    if (entityFound != null)
                    {
                        Models.FamilyUsageLevel level = entityFound.RelationDetail.IsApplied ? Models.FamilyUsageLevel.ByUsage : Models.FamilyUsageLevel.InFamily;

                        // Shared parameters always go to the shared group. The other entities are
                        // grouped by their mapping: cleanup mappings go to family, rename
                        // candidates go to project, and everything else goes to shared. Example: a
                        // rename-candidate entity with an applied use sets the project level to
                        // ByUsage.
                        if (entity.PropertyType == PropertyType.SharedParameter)
                        {
                            sharedParam = GetHeigherUsageLevel(sharedParam, level);
                        }
                        else if (entity.IsCleanupMapping)
                        {
                            familyParam = GetHeigherUsageLevel(familyParam, level);
                        }
                        else if (entity.MappingContainer?.IsRenameCandidate == true)
                        {
                            projectParam = GetHeigherUsageLevel(projectParam, level);
                        }
                        else
                        {
                            sharedParam = GetHeigherUsageLevel(sharedParam, level);
                        }
                    }
                }
            }
            return new Tuple<Models.FamilyUsageLevel, Models.FamilyUsageLevel, Models.FamilyUsageLevel>(familyParam, projectParam, sharedParam);
        }

        /// <summary>
        /// One overview per element. Keys are compared with RelatedElementInfoEqualityComparer, so
        /// equal infos built separately share one entry.
        /// </summary>
        private Dictionary<RelatedElementInfo, RelationOverview> ElementRelationOverviewDictionary { get; set; } = new Dictionary<RelatedElementInfo, RelationOverview>(RelatedElementInfoEqualityComparer.Instance);

        private bool HasData
        {
            get
            {
                // Returns false for a null dictionary as well as for an empty one.
                return ElementRelationOverviewDictionary?.Any() ?? false;
            }
        }

        /// <summary>
        /// Scan results per root family, keyed by family name. Reset empties it.
        /// CleanupForDeleteInvalidAndSuppliedElements does not touch it.
        /// </summary>
        private Dictionary<string, ExternalRootFamilyScanInfo> FamilyScanInfo { get; set; } = new Dictionary<string, ExternalRootFamilyScanInfo>();

        /// <summary>
        /// When false, the methods that check this flag return null, false or nothing, and they do
        /// not create entries. Family scan info, cleanup and caption refresh still work.
        /// </summary>
        public bool IsEnabled { get; set; } = true;


        // Remove entry Key from dictionary.
        private void RemoveKey(RelatedElementInfo node)
        {
            ElementRelationOverviewDictionary.Remove(node);
        }

        /// <summary>
        /// Handles elements whose data object was replaced. Each tuple holds the property type, the
        /// old id and the new id. Every node on the old id is re-pointed to the new object, and its
        /// consumers are moved to a fresh overview.
        /// </summary>
        internal void HandleDataObjectReplaced(Autodesk.Revit.DB.Document document, List<Tuple<PropertyType, Autodesk.Revit.DB.ElementId, Autodesk.Revit.DB.ElementId>> newOldTupleList)
        {
            var allNodes = ElementRelationOverviewDictionary.Keys.ToList();
            var rowsToBeRefreshed = new List<Tuple<RelatedElementInfo, RelationOverview, RelationOverview>>();
            foreach (var tup in newOldTupleList)
            {
                foreach (var node in allNodes)
                {
                    if (node.RevitObject?.DerivedId == tup.Item2)
                    {
                        var existingNodeInfo = GetRelationOverview(node);
                        // The key is removed before ReplaceMainObject changes the node. Looking it
                        // up again then stores the entry under the node's replaced identity.
                        RemoveKey(node);
                        node.ReplaceMainObject(document, tup.Item3, propertyType: tup.Item1);
                        var replacedNodeInfo = GetRelationOverview(node);
                        // The fresh overview takes over the consumers of the old one, so usages
                        // recorded against the old object are kept.
                        replacedNodeInfo.AcquireConsumerElements(existingNodeInfo, this);
                        rowsToBeRefreshed.Add(new Tuple<RelatedElementInfo, RelationOverview, RelationOverview>(node, existingNodeInfo, replacedNodeInfo));
                    }
                }
            }
        }

        /// <summary>
        /// Applies to shared parameters only. For each family that uses the parameter, the
        /// mapping-dependent replace flag is set to false when the same family also uses the shared
        /// parameter the mapping points to, and to true otherwise, including when there is no
        /// mapping destination. The item's usage details are then refreshed.
        /// </summary>
        public void UpdateRelationDetailsForConstraintsDependentOnMapping(Autodesk.Revit.DB.Document document, IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                if (propertyItem.PropertyType == PropertyType.SharedParameter)
                {
                    RelatedElementInfo entityUsedElemInfo = RelatedElementInfo.Create(document, propertyItem.GetElementOrCategoryId(), true);

                    if (entityUsedElemInfo != null)
                    {
                        var consumerSet = GetAllConsumerForElement_ifExists(document, entityUsedElemInfo);
                        if (consumerSet != null)
                        {
                            var famList = consumerSet.RelationResultList?.Where(x => x.RelatedElementInfo.IsFamily)?.ToList();
                            if (famList?.Any() == true)
                            {
                                // Example: parameter P maps to shared parameter Q. A family using
                                // both P and Q is marked not replaceable. A family using only P is
                                // marked replaceable.
                                var sourceMappingDestination = propertyItem?.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier;

                                foreach (var item in famList)
                                {
                                    if (sourceMappingDestination != null && DoesFamilyUsesSuppliedProperty(document, item.RelatedElementInfo, sourceMappingDestination))
                                    {
                                        item.RelationDetail.IsReplacable_MappingDependent_BothInSameFamily = false;
                                    }
                                    else
                                    {
                                        item.RelationDetail.IsReplacable_MappingDependent_BothInSameFamily = true;
                                    }
                                }
                                propertyItem.UsageDetails.UpdateUsageDetailsForReadonlyFlag();
                                propertyItem.UsageDetails.RefreshProperty(nameof(PropertyUsageDetails.HasReadonlyUsage));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the destination is a shared parameter and a relation of the element
        /// points at an element whose shared parameter GUID string is equal to the destination's
        /// GUID value. An unknown element gives false.
        /// </summary>
        public bool DoesFamilyUsesSuppliedProperty(Autodesk.Revit.DB.Document document, RelatedElementInfo elementInfo, Models.PropertyIdentifier mappingDest)
        {
            // The destination stores its type as an int, so it is compared with the MelreNix enum
            // cast to int.
            if (mappingDest?.PropertyType == (int)MelreNix.Model.PropertyType.SharedParameter)
            {
                var usedBy = GetAllConsumedForElement_ifExists(document, elementInfo);
                return usedBy?.RelationResultList?.Any(x => string.Equals(x.RelatedElementInfo?.RevitObject?.UPI?.SharedParameterGuid, mappingDest?.GuidValue)) == true;
            }
            return false;
        }
    }


}
