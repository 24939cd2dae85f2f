/*
 * Builds and maintains a property explorer whose items come from a cloud document. Create links
 * the manager and its context, subscribes to relation cache events unless the context is a
 * counterpart, then runs Init. Init builds the property tree from cloud properties and may gather
 * duplicate sets; it also makes sure a session mapping set exists, then queues the visual tree
 * build on the main thread dispatcher. AddToEntities turns cloud properties into entities and
 * registers new ones on the main cloud document. UpdateSecondaryMapsets keeps secondary mapping
 * sets in step with the workspace's selected cloud mapset ids, with an optional conflict
 * confirmation that rolls back additions when rejected.
 */
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Microsoft.Win32;
using Soap.NewDocLoader.Explorer;
using Soap.SessionCaching;
using Soap.Revit.Applications;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using static System.Net.Mime.MediaTypeNames;
using System.Threading.Tasks;
using System.Windows;
using Soap.VisualHierarchy;
using Forms = System.Windows.Forms;
using Soap.MessageDialogs;

namespace Soap.NewDocLoader.Explorer
{
    public class GuardianCloudPropertyManager : GuardianPropertyManager
    {
        /// <summary>
        /// The manager is assigned to the context before Init runs, so code reached from Init that
        /// looks the manager up through the context gets this instance.
        /// </summary>
        public static GuardianCloudPropertyManager Create(PropertyExplorerContext context, Func<ISyncDataProvider> syncDataProviderFunc)
        {
            var manager = new GuardianCloudPropertyManager();
            manager.PropertyExplorerContext = context;
            context.GuardianPropertyManager = manager;
            manager.FuncSyncDataProvider = syncDataProviderFunc;
            // Counterpart contexts skip the relation cache event subscription; only the primary
            // context listens.
            if (!context.IsCounterpartContext)
            {
                manager.RegisterForElementRelationCacheEvents();
            }

            manager.Init();
            return manager;
        }

        /// <summary>
        /// Resolved through the document wrapper on every access; nothing is cached on the manager.
        /// </summary>
        public CloudProperties.Models.CloudDocument MainDocument => Context.DocumentEntityManager.DocumentWrapper.GetCloudDocument();

        #region Init Clona
        /// <summary>
        /// Document loading runs synchronously, but the visual tree is only queued on the
        /// dispatcher, so InitCompleted is already true while VisualTreePrimary may still be unset.
        /// </summary>
        public void Init()
        {
            InitDocumentLoader();
            // The primary visual tree is built with filtered items hidden.
            var displayContext = new PropertyDisplayContext { ShowFilteredItems = false };
            Context.MainThreadDispatcher.InvokeAsync(() =>
            {
                this.VisualTreePrimary = VisualPropertyTreeRoot.Create(displayContext, PropertyTreeRoot, true);

                this.RefreshHasProperties();
            });

            InitCompleted = true;
        }
        #endregion
        /// <summary>
        /// Replaces PropertyTreeRoot on every call. A null limitedCloudProperties stays null
        /// through the ?. projection, so the buckets are filled from every available entity rather
        /// than a subset.
        /// </summary>
        protected void InitDocumentLoader(List<CloudProperty> limitedCloudProperties = null)
        {
            PropertyTreeRoot = new CloudPropertyTreeRoot(Resources.ContentLoader_Not_Analyze, Context);
            // Capacity follows the total cloud property count, falling back to 1 when the
            // collection is null; for example, 250 properties give a capacity of 250.
            DocumentLevelElementRelationStore.SetDictionaryCapacity(MainDocument.AllCloudProperties?.Count() ?? 1);
            if (InvocationContext.Should_OnInit_BuildObjectTree())
            {
                AppendBucketsToObjectTree(PropertyExplorerContext, limitedCloudProperties?.Select(x => x.CloudPropertyGuid).ToList());
            }

            if (InvocationContext.Should_OnInit_GatherDuplicate(Context.GuardianContext))
            {
                GatherDuplicates();
            }

            // Runs before the visibility refresh and summary counts so later mapping code can use
            // SessionMappingSet without a null check.
            CreateMapSetIfNull();

            // Set before RefreshVisibilityProperties and PerformSummaryCounts run, so those calls
            // already see the manager as initialised.
            InitCompleted = true;

            RefreshVisibilityProperties();
            PerformSummaryCounts();
        }

        public void NotifyEntityMappingChanged()
        {
        }

        /// <summary>
        /// The fallback set has id 0, an empty mapping list, and this manager as its owner.
        /// </summary>
        private void CreateMapSetIfNull()
        {
            if (SessionMappingSet == null)
            {
                SessionMappingSet = new global::Soap.LoadIntersepter.Mappings.EntityMappingWorkingSet(this, new MappingSet(0, mappings: new List<MappingInfo>()));
            }
        }

        /// <summary>
        /// Yields a type only for a CloudProperty whose numeric PropertyType is a defined enum
        /// member; any other object, a missing value, or an undefined number such as 999 returns
        /// null instead of an out-of-range cast.
        /// </summary>
        public override PropertyType? GetPropertyTypeFromElement(IDocumentWrapper documentWrapper,object elementOrCategory)
        {
            if (elementOrCategory is CloudProperty property)
            {
                if (property.PropertyType.HasValue)
                {
                    if (Enum.IsDefined(typeof(PropertyType), property.PropertyType.Value))
                    {
                        return (PropertyType)property.PropertyType.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A lazy iterator: the workspace info is fetched when enumeration starts, and each
        /// enumeration fetches it again. Null ids and ids the session cache cannot resolve are
        /// skipped silently.
        /// </summary>
        public override IEnumerable<MappingSet> GetSelectedMappingSets()
        {

            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            if (workspaceInfo?.WorkspaceSettings?.SelectedCloudMapsetIds?.Any() == true)
            {
                foreach (var mapsetId in workspaceInfo.WorkspaceSettings.SelectedCloudMapsetIds)
                {
                    if (!mapsetId.HasValue)
                    {
                        continue;
                    }

                    var mapset = SessionLightCache.Instance.GetMapset(mapsetId.Value, true);
                    if (mapset != null)
                    {
                        yield return mapset;
                    }
                }
            }
        }

        /// <summary>
        /// Null sets, sets without an id, and sets whose details are already loaded are skipped;
        /// for the rest the cache lookup is made and the returned mapset is not used here.
        /// </summary>
        public override void EnsureMappings(IEnumerable<MappingSet> mappingSets)
        {
            if (mappingSets != null && mappingSets.Any())
            {
                foreach (var mappingSet in mappingSets)
                {
                    if (mappingSet != null)
                    {
                        if (mappingSet.Id.HasValue && mappingSet.IsDetailsLoaded == false)
                        {
                            SessionLightCache.Instance.GetMapset(mappingSet.Id.Value, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A null wrapper passes a null document through. ConfigureAwait(false) means the
        /// continuation does not resume on the captured context.
        /// </summary>
        public override async Task<MappingSet> perform_GetMappingAndProjectMapsetInfoAsync(IDocumentWrapper documentWrapper)
        {
            var document = documentWrapper?.GetRevitDocument();
            return await GetMappingAndProjectMapsetInfoAsync(document).ConfigureAwait(false);
        }

        /// <summary>
        /// All parameters are ignored; the scan only reruns duplicate gathering.
        /// </summary>
        public override void ScanForSuggestionsInline(PropertyExplorerUISettings localUISettings, List<PropertyType> forProperties = null, List<IPropertyItem> forSubsetOfProperties = null, bool? forFamilyDuplicateDetection = true)
        {
            GatherDuplicates();
        }


        public override MappingDestinationElementSet GetMappingElementsFromMainDocument(List<IPropertyItem> SelectedEntities, bool removeInComingItems)
        {
            return MappingHelper.GetMappingElementsFromCloud(this, SelectedEntities, removeInComingItems);
        }

        /// <summary>
        /// For each duplicate set, the set's guids are narrowed to those loaded in the cloud
        /// document. Matching property items of the set's type are linked to one shared
        /// DuplicatePropertyItemSet, and each related mappable entity is told which other ids
        /// duplicate it.
        /// </summary>
        public void GatherDuplicates()
        {
            var cloudDoc = MainDocumentWrapper.GetCloudDocument();

            // The inline ?? 0 lets sets with a null guid collection pass through the filter as
            // empty, so they are excluded.
            var dupeSets = MainDocumentWrapper.GetCloudDocument().DuplicateSets.Where(x => (x.DuplicateCloudPropertyGuids?.Count()??0)  > 0);

            //Process all dupe sets.
            foreach (var dupCloudProperty in dupeSets)
            {
                
                //If there are no dupe properties to deal with, skip the set
                if (((IList<string>)dupCloudProperty.DuplicateCloudPropertyGuids)?.Any() != true)
                {
                    continue;
                }

                var duplicateIdList = new List<IPropertyIdWrapper>();
                var duplicateCloudPropertyList = new List<IPropertyItem>();

                // If cloudDoc is null, the comparison is never true, so the set contributes no
                // ids.
                foreach (var itm in dupCloudProperty.DuplicateCloudPropertyGuids.Where(x => cloudDoc?.ExistsInLoadedProperties(x) == true))
                {
                    var elementIdWrapper = new ElementIdWrapper(itm);


                    // Re-queries the entities of the set's type for every guid and assumes the
                    // set's PropertyType has a value; matching is on the cloud property guid.
                    var itm1 = GetAllPropertyTypeEntitites(true, (PropertyType)dupCloudProperty.PropertyType.Value).FirstOrDefault(x => String.Equals(x.GetCloudProperty().CloudPropertyGuid, elementIdWrapper.CloudPropertyGuid));
                    if (itm1 != null)
                    {
                        duplicateCloudPropertyList.Add(itm1);
                    }

                    // The id is recorded even when no item matched, so DuplicateElementIds can
                    // name guids that have no item of this type.
                    duplicateIdList.Add(elementIdWrapper);
                }

                var duplicateSet = DuplicatePropertyItemSet.Create(duplicateCloudPropertyList);

                // Create can return null, in which case the items keep whatever set they had
                // before.
                if (duplicateSet != null)
                {
                    duplicateCloudPropertyList.ForEach(x => x.DuplicatePropertyItemSet = duplicateSet);
                }

                setDuplicateSetForAllRelatedEntities(duplicateIdList);
            }

            // True only when some mappable entity shares a set with at least one other; a set
            // holding a single item does not count.
            Context.GuardianPropertyManager.PropertySummaries.HasDuplicateProperties = GetAllMappablePropertyTypeEntitites().Any(x => (x.DuplicatePropertyItemSet?.Count ?? 0) > 1);

            #region Local Function

            // Each entity gets every id in the group except its own; with ids A, B, C, entity A
            // receives [B, C].
            void setDuplicateSetForAllRelatedEntities(List<IPropertyIdWrapper> duplicateIdList)
            {
                foreach (var entity in GetAllMappablePropertyTypeEntitites().Where(x => duplicateIdList.Any(y => y.CloudPropertyGuid == x.GetCloudPropertyUniqueId())))
                {
                    entity.DuplicateElementIds = duplicateIdList.Where(x => !string.Equals(x.CloudPropertyGuid, entity.GetCloudPropertyUniqueId())).ToList();
                }
            }

            #endregion Local Function
        }

        public override void Scan_FullScan(bool scanFamilies, bool calledForInit)
        {

        }

        /// <summary>
        /// Syncs SessionMappingSet.SecondaryMappingSets to newMapsetList, or to the workspace
        /// selection when it is null. The method returns false only when checkConflict is set and
        /// the user rejects the transitive effect.
        /// </summary>
        public override bool UpdateSecondaryMapsets(List<MappingSet> newMapsetList, bool checkConflict = false)
        {
            if (SessionMappingSet.SecondaryMappingSets == null)
            {
                SessionMappingSet.SecondaryMappingSets = new List<EntityMappingWorkingSet>();
            }

            if (newMapsetList == null)
            {
                newMapsetList = GetSelectedMappingSets().ToList();
            }
            // A mapset without an id is compared as 0.
            var newMapsetIds = newMapsetList.Select(y => y.Id ?? 0).ToList();
            // Example: secondary ids {1, 2} and new ids {2, 3} remove 1 here and add 3 below,
            // recording [3] as newly added.
            var secondaryMapsetToRemove = SessionMappingSet.SecondaryMappingSets.Where(x => !newMapsetIds.Contains(x.GetPermanentMappingSetId())).ToList();
            var newMapsetIdsNotFoundInSecondaryMappingSet = new List<int>();
            foreach (var item in secondaryMapsetToRemove)
            {
                SessionMappingSet.SecondaryMappingSets.Remove(item);
            }
            foreach (var mapset in newMapsetList)
            {
                if (SessionMappingSet.SecondaryMappingSets.Any(x => x.GetPermanentMappingSetId() == mapset.Id.GetValueOrDefault()) == false)
                {
                    // Secondary working sets are created without an owning manager.
                    var emws = new EntityMappingWorkingSet(null, mapset);

                    newMapsetIdsNotFoundInSecondaryMappingSet.Add(mapset.Id.GetValueOrDefault());
                    SessionMappingSet.SecondaryMappingSets.Add(emws);
                }
            }

            var isAccepted = true;
            if (checkConflict)
            {
                // Only permanent mappings not marked deleted are checked; a null permanent list is
                // replaced by an empty one.
                isAccepted = MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(SessionMappingSet, SessionMappingSet.GetPermanentMappingList()?.Where(x => x.IsDeleted != true).ToList() ?? new List<MappingInfo>(), false);
            }

            // On rejection only the sets added in this call are removed; sets removed above stay
            // removed, and the workspace selection is left unchanged.
            if (!isAccepted)
            {
                foreach (var item in SessionMappingSet.SecondaryMappingSets.Where(x => newMapsetIdsNotFoundInSecondaryMappingSet.Contains(x.GetPermanentMappingSetId())).ToList())
                {
                    SessionMappingSet.SecondaryMappingSets.Remove(item);
                }
                return false;
            }

            if (checkConflict)
            {
                // Each newly added set restores its unmodified mappings, then replays every
                // non-deleted, non-one-time permanent mapping of the session set.
                foreach (var item in SessionMappingSet.SecondaryMappingSets.Where(x => newMapsetIdsNotFoundInSecondaryMappingSet.Contains(x.GetPermanentMappingSetId())))
                {
                    item.RestoreUnmodifiedMappings();
                    foreach (var rmi in SessionMappingSet.GetPermanentMappingList().Where(x => !x.IsOneTimeMapping && x.IsDeleted != true))
                    {
                        item.HandleMappingChanged(rmi, false);
                    }
                }
            }
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            if (workspaceInfo?.WorkspaceSettings != null)
            {
                // The selection is saved only after acceptance and stores the ids as given,
                // including nulls.
                workspaceInfo.WorkspaceSettings.SelectedCloudMapsetIds = newMapsetList.Select(x => x.Id).ToList();
            }
            return true;
        }

        /// <summary>
        /// Every bucket's Append receives the same item set; none is narrowed by property type
        /// here.
        /// </summary>
        public void AppendBucketsToObjectTree(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            AppendFillPatterns(context, cloudPropertyGuids_limitedList);
            AppendLineStyles(context, cloudPropertyGuids_limitedList);
            AppendLinePatterns(context, cloudPropertyGuids_limitedList);
            AppendSharedParameters(context, cloudPropertyGuids_limitedList);
            AppendViewFilters(context, cloudPropertyGuids_limitedList);
            AppendSystemFamilyTypes(context, cloudPropertyGuids_limitedList);
        }

        /// <summary>
        /// Items whose cleanup mapping has an original source identifier lose that mapping; other
        /// items trigger the notice only when their flag is set.
        /// </summary>
        public override void CheckScannedItemsForHardUsed(List<IPropertyItem> limitedList)
        {

            var itemsForHardUse = PropertyTreeRoot.MarkItemsForHardUse_all(null, limitedList);
            var doRefresh = false;
            var mappingToBeRemoved = new List<IPropertyItem>();

            foreach (var item in itemsForHardUse)
            {
                var parentWrapper = item.Item1 as IPropertyItem;

                //First Remove Cleanup mapping for all items loosing there entities.
                if (parentWrapper.IsCleanupMapping == true && parentWrapper.original_SourcePropertyIdentifier != null)
                {
                    GuardianPropertyManager.RemoveMappingOnToBeHardUsed(parentWrapper);
                    doRefresh = true;
                    continue;
                }

                if (item.Item2)
                {
                    doRefresh = true;
                }
            }

            foreach (var item in mappingToBeRemoved.Distinct().Where(x => x.IsMapped))
            {
                RemoveMappingOnToBeHardUsed(item, true);
                doRefresh = true;
            }

            // One information dialog is shown however many mappings were affected.
            if (doRefresh)
            {
                MessageDialog.ShowOKDialog(Resources.GuardianPropertyManager_MappingRemovedMessage, MessageDialogStyle.Information);
            }
        }

        private void EnsureAllCloudEntities(PropertyExplorerContext context)
        {
            MainDocument.GetAllCloudProperties().ToList().ForEach(x => AddToEntities(context, x));
        }

        /// <summary>
        /// In the all-cloud-properties context, every cloud property is first turned into an
        /// entity. A null guid list returns all property items; otherwise the listed guids are
        /// ensured and the result is filtered to them.
        /// </summary>
        public IEnumerable<IPropertyItem> GetAllAvailableCloudEntities(PropertyExplorerContext context, List<string> cloudPropertyGuids = null)
        {
            if (InvocationContext.IsAllCloudPropertiesContext)
            {
                EnsureAllCloudEntities(context);
            }

            if (cloudPropertyGuids == null)
            {
                return DEM.GetAllPropertyItems(true);
            }
            else
            {
                EnsureEntities(context, cloudPropertyGuids);

                // The ?. can yield null, which is why each Append method checks for null before
                // appending.
                return DEM.GetAllPropertyItems(true)?.Where(x => cloudPropertyGuids.Contains(x.GetCloudPropertyUniqueId()));
            }

        }

        private void EnsureEntities(PropertyExplorerContext context, List<string> cloudPropertyGuids = null)
        {
            MainDocument.GetAllCloudProperties(cloudPropertyGuids).ToList().ForEach(x => AddToEntities(context, x));
        }

        private void AppendFillPatterns(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.FillPatterns.Append(propertyItems);
            }
        }

        private void AppendLineStyles(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.LineStyles.Append(propertyItems);
            }
        }

        private void AppendLinePatterns(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.LinePatterns.Append(propertyItems);
            }
        }

        private void AppendViewFilters(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.ViewFilters.Append(propertyItems);
            }
        }

        private void AppendSystemFamilyTypes(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.SystemFamilyTypesGroupItem.Append(propertyItems);
            }
        }

        private void AppendSharedParameters(PropertyExplorerContext context, List<string> cloudPropertyGuids_limitedList = null)
        {
            var propertyItems = GetAllAvailableCloudEntities(context, cloudPropertyGuids_limitedList);
            if (propertyItems != null)
            {
                PropertyTreeRoot.SharedParameters.Append(propertyItems);
            }
        }



        /// <summary>
        /// Looks an entity up by cloud property guid. When none exists, the property is added to
        /// the main document and a new entity is created; the as cast returns null if the result is
        /// not a CloudEntity.
        /// </summary>
        public CloudEntity AddToEntities(PropertyExplorerContext context, CloudProperty cloudProperty, bool replaceIfExisting = false, bool resetPreviewURL = false)
        {
            var entityItem = DEM.GetAllPropertyItems()?.FirstOrDefault(x => string.Equals(x.GetCloudPropertyUniqueId(), cloudProperty.CloudPropertyGuid));

            if (entityItem == null)
            {
                MainDocument.AddProperty(cloudProperty);

                return DEM.AddEntityToBag(cloudProperty) as CloudEntity;
            }
            // An existing entity is returned unchanged unless replaceIfExisting is set.
            if (replaceIfExisting)
            {
                var existingCloudProperty = entityItem.GetCloudProperty();
                // The data object is swapped only for a different instance that IsDuplicate,
                // called with false, does not treat as a duplicate of the current one.
                if (existingCloudProperty != cloudProperty && !CloudProperty.IsDuplicate(existingCloudProperty, cloudProperty, false))
                {
                    if (resetPreviewURL)
                    {
                        // Clears the preview URL on the incoming property object itself before it
                        // becomes the entity's data.
                        cloudProperty.PropertyBasicInfo.PreviewImageUrl = null;
                    }

                    (entityItem as CloudEntity)?.SetDataObject(cloudProperty);
                }
            }

            return entityItem as CloudEntity;
        }
    }
}
