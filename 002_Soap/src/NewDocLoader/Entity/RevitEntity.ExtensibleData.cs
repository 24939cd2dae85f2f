/*
 * Caches, per Revit entity, the protection and utility data kept in the element's extensible
 * storage, with one backing field per kind. Each Ensure method reads storage only while its field
 * is empty and the entity's PropertyType fits. Setters raise change notifications, including for
 * the IsXxxProtectionExists flags derived from them, so bound views refresh. The file also holds
 * mapping-change checks, text search, sync-cookie resolution, changeset merging and the
 * change-record lookup. The nested PropertyUsageDetails keeps a filtered snapshot of relation
 * results, which feeds the usage count, the read-only flag and the aggregation across
 * dependencies.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.ProtectedFamilies;
using Soap.ProtectedTypes;
using Soap.ProtectedViewFilters;
using Soap.ProtectedViewTemplates;
using Soap.RevitKnowledgebase;
using Soap.Tools;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Soap.NewDocLoader.Entity
{
    public partial class RevitEntity : SoapElementBase, IPropertyItem, IPropertyBaseItem, IMappableItem, IHistoryItem, IPreviewable, ISyncable, INamesakeItem, INotifyPropertyChanged, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter, IEnhancedListBoxItem, IParameterizedProperty
    {
        /// <summary>
        /// Setter skips assignment and notification when Equals reports no change, so rebinding the
        /// same instance raises no event.
        /// </summary>
        private ProtectedElementExtensibleData _protectedElementExtensibleData;
        public ProtectedElementExtensibleData ProtectedElementExtensibleData
        {
            get => _protectedElementExtensibleData;
            set
            {
                if (Equals(_protectedElementExtensibleData, value)) return;
                _protectedElementExtensibleData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Storage is read only for external families that are not family symbols. In every other
        /// case a null field stays null. If the helper returns null, the next call reads storage
        /// again.
        /// </summary>
        public ProtectedElementExtensibleData EnsureProtectedElementExtensibleData(string workspaceGuid)
        {
            if (ProtectedElementExtensibleData == null)
            {
                if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily && !UPI.IsFamilySymbol)
                {
                    ProtectedElementExtensibleData = ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(GetRevitElement());
                }
            }

            return ProtectedElementExtensibleData;
        }

        private ProtectedTypeExtensibleData _protectedTypeExtensibleData;
        public ProtectedTypeExtensibleData ProtectedTypeExtensibleData
        {
            get => _protectedTypeExtensibleData;
            set
            {
                if (Equals(_protectedTypeExtensibleData, value)) return;
                _protectedTypeExtensibleData = value;
                // IsTypeProtectionExists is computed from this field, so it must be notified too
                // or bound views would keep the old flag.
                OnPropertyChanged(nameof(IsTypeProtectionExists));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the element variant, both external and system families qualify, and family
        /// symbols are not excluded.
        /// </summary>
        public ProtectedTypeExtensibleData EnsureProtectedTypeExtensibleData(string workspaceGuid)
        {
            if (ProtectedTypeExtensibleData == null)
            {
                if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily || PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                {
                    ProtectedTypeExtensibleData = ProtectedTypeExtensibleStorageHelper.GetTypeProtectionInfo(GetRevitElement());
                }
            }

            return ProtectedTypeExtensibleData;
        }

        /// <summary>
        /// True only when data exists, its flag is set and its setting is not marked deleted. A
        /// deleted setting reads as no protection.
        /// </summary>
        public bool IsTypeProtectionExists => ProtectedTypeExtensibleData?.IsTypeProtectionExists == true && ProtectedTypeExtensibleData.TypeProtectionSetting.IsDeleted == false;

        /// <summary>
        /// A missing UPI or Type gives false rather than throwing.
        /// </summary>
        public bool IsElementType => UPI?.Type?.Is(typeof(ElementType)) == true;

        private ProtectedViewTemplateExtensibleData _protectedViewTemplateExtensibleData;
        public ProtectedViewTemplateExtensibleData ProtectedViewTemplateExtensibleData
        {
            get => _protectedViewTemplateExtensibleData;
            set
            {
                if (Equals(_protectedViewTemplateExtensibleData, value)) return;
                _protectedViewTemplateExtensibleData = value;
                OnPropertyChanged(nameof(IsViewTemplateProtectionExists));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads storage only for ViewTemplate entities and leaves the field null for all other
        /// kinds.
        /// </summary>
        public ProtectedViewTemplateExtensibleData EnsureProtectedViewTemplateExtensibleData(string workspaceGuid)
        {
            if (ProtectedViewTemplateExtensibleData == null)
            {
                if (PropertyType == MelreNix.Model.PropertyType.ViewTemplate)
                {
                    ProtectedViewTemplateExtensibleData = ProtectedViewTemplateExtensibleStorageHelper.GetViewTemplateProtectionInfo(GetRevitElement());
                }
            }

            return ProtectedViewTemplateExtensibleData;
        }

        public bool IsViewTemplateProtectionExists => ProtectedViewTemplateExtensibleData?.IsViewTemplateProtectionExists == true && ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting.IsDeleted == false;

        /// <summary>
        /// Fetches the Revit element on every access. An element that is not a View gives false.
        /// </summary>
        public bool IsViewTemplate => (GetRevitElement() as View)?.IsTemplate == true;

        private ProtectedViewFilterExtensibleData _protectedViewFilterExtensibleData;
        public ProtectedViewFilterExtensibleData ProtectedViewFilterExtensibleData
        {
            get => _protectedViewFilterExtensibleData;
            set
            {
                if (Equals(_protectedViewFilterExtensibleData, value)) return;
                _protectedViewFilterExtensibleData = value;
                OnPropertyChanged(nameof(IsViewFilterProtectionExists));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same lazy pattern as the other Ensure methods, limited to ViewFilter entities.
        /// </summary>
        public ProtectedViewFilterExtensibleData EnsureProtectedViewFilterExtensibleData(string workspaceGuid)
        {
            if (ProtectedViewFilterExtensibleData == null)
            {
                if (PropertyType == MelreNix.Model.PropertyType.ViewFilter)
                {
                    ProtectedViewFilterExtensibleData = ProtectedViewFilterExtensibleStorageHelper.GetViewFilterProtectionInfo(GetRevitElement());
                }
            }

            return ProtectedViewFilterExtensibleData;
        }

        public bool IsViewFilterProtectionExists => ProtectedViewFilterExtensibleData?.IsViewFilterProtectionExists == true && ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting.IsDeleted == false;

        public bool IsViewFilter => UPI?.Type?.Is(typeof(ParameterFilterElement)) == true;

        private ElementUtilityExtensibleData _elementUtilityExtensibleData;
        public ElementUtilityExtensibleData ElementUtilityExtensibleData
        {
            get => _elementUtilityExtensibleData;
            set
            {
                if (Equals(_elementUtilityExtensibleData, value)) return;
                _elementUtilityExtensibleData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The recheck tests ViewportSelectionSetting, not the object itself, so cached data that
        /// lacks that setting is refreshed as well.
        /// </summary>
        public ElementUtilityExtensibleData EnsureElementUtilityExtensibleData(string workspaceGuid)
        {
            if (ElementUtilityExtensibleData?.ViewportSelectionSetting == null)
            {
                var element = GetRevitElement();

                // Storage is consulted only for system-family ViewFamilyType entities; the
                // type-name match ignores case.
                if (PropertyType == MelreNix.Model.PropertyType.SystemFamily && string.Equals("ViewFamilyType", UPI.Type.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    ElementUtilityExtensibleData = ElementUtilityExtensibleStorageHelper.GetElementUtilityInfo(element);
                }

                // Fallback: when storage gave nothing usable, or was skipped, fresh data is
                // created for the element and replaces the cached value.
                if (ElementUtilityExtensibleData?.ViewportSelectionSetting == null)
                {
                    ElementUtilityExtensibleData = ElementUtilityExtensibleData.Create(element, true);
                }
            }

            return ElementUtilityExtensibleData;
        }

        /// <summary>
        /// PropertyType must match. For system families, ParentName must also match: two
        /// SystemFamily items under the same parent are similar, while the same items under
        /// different parents are not.
        /// </summary>
        public bool IsPropertyItemOfSimilarPropertyTypeAndKind(IPropertyItem propertyItem)
        {
            if (propertyItem == null) return false;

            var isSimilar = propertyItem.PropertyType == PropertyType;
            if (isSimilar && PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                isSimilar = propertyItem.UniversalPropertyInfo.ParentName == UniversalPropertyInfo.ParentName; //same parent structure for FamiySymbol
            }

            return isSimilar;
        }

        /// <summary>
        /// Compares the current mapping against the original values recorded on the item. The
        /// source identifiers must be conceptually equal. The destinations must be both null or
        /// conceptually equal. The action types must be both null or equal. Example: source
        /// matches, both destinations null, original action null and current action null gives
        /// true; if the current action is set, the result is false.
        /// </summary>
        public static bool AreMappingValuesSameAsOriginal(IPropertyItem mappableItem)
        {
            if (mappableItem.MappingContainer?.MappingInfo != null && mappableItem.original_SourcePropertyIdentifier != null && mappableItem.original_SourcePropertyIdentifier.AreConceptuallyEqual(mappableItem.MappingContainer?.MappingInfo?.SourcePropertyIdentifier))
            {
                // Case where neither the original nor the current mapping has a destination.
                if (mappableItem.original_DestinationPropertyIdentifier is null && (mappableItem.MappingContainer?.MappingInfo.DestinationPropertyIdentifier is null) && ((mappableItem.original_ActionType is null && (mappableItem.MappingContainer is null || mappableItem.MappingContainer.MappingInfo.ActionType is null)) || (mappableItem.original_ActionType == mappableItem.MappingContainer?.MappingInfo.ActionType)))
                {
                    return true;
                }
                // Case where both have a destination and the two are conceptually equal; the
                // action-type rule is the same as in the branch above.
                if (mappableItem.original_DestinationPropertyIdentifier != null && mappableItem.original_DestinationPropertyIdentifier.AreConceptuallyEqual(mappableItem.MappingContainer?.MappingInfo.DestinationPropertyIdentifier) && ((mappableItem.original_ActionType is null && (mappableItem.MappingContainer is null || mappableItem.MappingContainer.MappingInfo.ActionType is null)) || (mappableItem.original_ActionType == mappableItem.MappingContainer?.MappingInfo.ActionType)))
                {
                    return true;
                }
            }
            return false;
        }

        public partial class PropertyUsageDetails : NotifyPropertyBase
        {
            /// <summary>
            /// Null until UpdateUsageDetails runs with a relation set; a null set also yields null,
            /// not zero.
            /// </summary>
            private int? _PropertyUsageCount;
            public int? PropertyUsageCount
            {
                get => _PropertyUsageCount;
                private set
                {
                    if (Nullable.Equals(_PropertyUsageCount, value)) return;
                    _PropertyUsageCount = value;
                    OnPropertyChanged();
                }
            }

            private bool _hasReadonlyUsage;
            public bool HasReadonlyUsage
            {
                get => _hasReadonlyUsage;
                private set
                {
                    if (_hasReadonlyUsage == value) return;
                    _hasReadonlyUsage = value;
                    OnPropertyChanged();
                }
            }


            /// <summary>
            /// Snapshot of the applied relation results that the count and the read-only flag were
            /// computed from; other items read it during aggregation.
            /// </summary>
            private IEnumerable<RelationResult> _usageRelationResultList_relevant;
            private IEnumerable<RelationResult> UsageRelationResultList_relevant
            {
                get => _usageRelationResultList_relevant;
                set
                {
                    if (Equals(_usageRelationResultList_relevant, value)) return;
                    _usageRelationResultList_relevant = value;
                    OnPropertyChanged();
                }
            }


            /// <summary>
            /// Materialising with ToList lets the count and the read-only check work on one
            /// filtered snapshot. A null set stores null, sets the count to null and sets
            /// HasReadonlyUsage to false.
            /// </summary>
            public void UpdateUsageDetails(RelationDetailSet relationDetailSet)
            {
                var res = relationDetailSet?.RelationResultList?
                    .Where(x => RelationDetail.filterForIsApplied(x.RelationDetail))
                    .ToList();
                UsageRelationResultList_relevant = res;

                PropertyUsageCount = res?.Count();
                HasReadonlyUsage = res?.Any(x => x.RelationDetail.IsReplacable == false) == true;
            }

            /// <summary>
            /// Re-evaluates only the read-only flag over the stored snapshot without filtering
            /// again, e.g. after IsReplacable values change.
            /// </summary>
            public void UpdateUsageDetailsForReadonlyFlag()
            {
                var res = UsageRelationResultList_relevant;
                HasReadonlyUsage = res?.Any(x => x.RelationDetail.IsReplacable == false) == true;
            }

            /// <summary>
            /// For an external family without aggregation, the entity's own snapshot is returned.
            /// Otherwise the snapshots of the item's dependencies are merged. Only family-related
            /// entries that pass the filter are kept, nulls are removed, and entries are
            /// deduplicated by RelatedElementInfo. The query is lazy and runs when enumerated. A
            /// null item yields null.
            /// </summary>
            public IEnumerable<RelationResult> GetUsageRelationResultList(IPropertyItem propertyItem, bool includeAggregatedForFamilies)
            {
                if (!includeAggregatedForFamilies && propertyItem?.PropertyType == MelreNix.Model.PropertyType.ExternalFamily) return UsageRelationResultList_relevant;

                var res = propertyItem?.Dependencies?
                    .Where(x => ((x as IPropertyItem)?.UsageDetails?.UsageRelationResultList_relevant) != null)
                    .SelectMany(x => (x as IPropertyItem)?.UsageDetails?.UsageRelationResultList_relevant)
                    .Where(x => x.RelatedElementInfo.IsFamily && RelationDetail.filterForPassedORFamEntries(x))
                    .WhereNN()
                    .DistinctBy(x => x?.RelatedElementInfo)
                    ;
                return res;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first match: name, changeset usernames, changeset
        /// dates, then host orientation. The phrase is lowercased, but dates are compared as
        /// stored, so a date containing uppercase letters will not match.
        /// </summary>
        public bool SearchInIPropertyItems(string phrase)
        {
            bool result = false;

            // The phrase must be non-null, since ToLower is called on it directly.
            var normalizedPhrase = phrase.ToLower();

            if (!result)
            {
                result = Name.ToLower()?.Contains(normalizedPhrase) == true;
            }

            if (!result)
            {
                result = ElementChangesets?.Any(x => x.Username?.ToLower()?.Contains(normalizedPhrase) == true) == true;
            }

            if (!result)
            {
                result = ElementChangesets?.Any(x => x.ChangeFriendlyDate?.Contains(normalizedPhrase) == true) == true;
            }

            if (!result)
            {
                result = GetHostOrientationString()?.ToLower().Contains(normalizedPhrase) == true;
            }

            return result;
        }

        /// <summary>
        /// The result is cached in SyncCookieGuid, so storage is read only while that value is null
        /// or empty.
        /// </summary>
        public string EnsureSyncCookieGuid(string workspaceGuid)
        {
            if (string.IsNullOrEmpty(SyncCookieGuid))
            {
                var element = GetRevitElement();
                if (element == null)
                {
                    // Without a Revit element, the entity's category is tried, and the category's
                    // own element stands in for it.
                    var cat = GetRevitCategory(DocumentEntityManager?.DocumentWrapper);
                    if (cat != null)
                    {
                        element = DocumentEntityManager.DocumentWrapper.GetRevitDocument().GetElement(cat.Id);
                    }
                }

                if (element != null)
                {
                    // Shared parameters already carry a GUID, which is used directly. Other
                    // elements look the GUID up in storage for the given workspace.
                    if (element is SharedParameterElement sharedParameterElement)
                    {
                        SyncCookieGuid = sharedParameterElement.GuidValue.ToString();
                    }
                    else
                    {
                        SyncCookieGuid = RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(element, workspaceGuid);
                    }
                }
            }

            return SyncCookieGuid;
        }

        /// <summary>
        /// Delegates to SyncBehavior; by default both kinds of sync items are reset.
        /// </summary>
        public void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true)
        {
            SyncBehavior.ResetSyncItems(resetSyncCounterpart, resetWithoutSyncCounterpart);
        }

        public void SetElementChangesets(List<IChangeset> changesets)
        {
            // Incoming changesets are first deduplicated by ChangesetCustomGuid. Example: an
            // existing {A} with incoming {A, B, B} becomes {A, B}.
            var changesetsTemp = changesets?.DistinctBy(x => x.ChangesetCustomGuid).ToList();
            if (ElementChangesets != null)
            {
                if (changesetsTemp != null)
                {
                    foreach (var ch in changesetsTemp)
                    {
                        // Appends only changesets whose GUID is not already present, so existing
                        // entries are never replaced.
                        if (!ElementChangesets.Any(x => string.Equals(x.ChangesetCustomGuid, ch.ChangesetCustomGuid)))
                        {
                            ElementChangesets.Add(ch);
                        }
                    }
                }
            }
            else
            {
                // With no existing list, the deduplicated incoming list, possibly null, is taken
                // as is.
                ElementChangesets = changesetsTemp;
            }

            // The flag is set even when the input was null, marking the history as acquired.
            InMemoryCHAcquired = true;
        }

        public void AcquireElementHistoryFromChangesetList(List<IChangeset> changesetList)
        {
            // LastModifiedBy and LastModifiedFriendlyDate depend on the acquired history, so they
            // are refreshed after the behavior has filled it.
            ElementHistoryBehavior.AcquireElementHistoryFromChangesetList(this, changesetList);
            RefreshProperty(nameof(LastModifiedBy));
            RefreshProperty(nameof(LastModifiedFriendlyDate));
        }

        public void ResetPreviewImages()
        {
            // Clears both previews, so each is regenerated when next requested.
            PreviewImageWide = PreviewImage = null;
        }

        /// <summary>
        /// Returns a cached ChangeRecord when present. Otherwise it takes the first record across
        /// all changesets whose identifier is conceptually equal to this entity's. A null list
        /// returns null and leaves the cache untouched.
        /// </summary>
        internal IChangeRecord GetChangeRecord(List<IChangeset> changesetV2s)
        {
            if (changesetV2s != null)
            {
                if (ChangeRecord == null)
                {
                    var pi = UPI.AsPropertyIdentifier();
                    if (pi != null)
                    {
                        // A null match is cached as null, so a later call searches again.
                        var cr = changesetV2s.SelectMany(x => x.GetChangeRecords()).FirstOrDefault(x => x.GetOrCreateElementPIII()?.PI?.AsPropertyIdentifier()?.AreConceptuallyEqual(pi) == true);
                        ChangeRecord = cr;
                        return cr;
                    }
                }
                else
                {
                    return ChangeRecord;
                }
            }

            return null;
        }
    }
}
