/*
 * Runs the cloud variant of property cleanup. Incoming property items are filtered, then a
 * per-type group handler applies each item's mapping. The resulting renames, merges and deletions
 * are collected in two dictionaries keyed by cloud property unique id and sent to the cloud
 * service as one change set. Each group handler is passed this manager, and ProcessMapping,
 * DeleteProperty and RegisterModification are what fill those dictionaries. ResetModifications
 * must run before any of them, because both dictionaries start out null. After the commit, usages
 * held in the element relation store are moved from each mapped source item to its destination
 * item.
 */
using FastCloner.Code;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Win32;
using Newtonsoft.Json;
using MelreNix.Model;
using Soap.CloudProperties.Models;
using Soap.Events;
using Soap.GuardianPropertyContract;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.ProgressDialogs;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using UIFramework;

namespace Soap.NewDocLoader.Processor {
    public class GuardianCloudProcessingManager : GuardianProcessingManager {
        public override bool InScopeOnly => false;
        /// <summary>
        /// Pending additions and edits, keyed by cloud property unique id. A later registration for
        /// the same id replaces the earlier one, and deleting that id removes the entry.
        /// </summary>
        public Dictionary<string, AddOrEditDetail<CloudEntity>>	 AddedOrModifiedProperties { get; set; }
        /// <summary>
        /// Pending deletions under the same key; when an id is deleted twice, the first entity
        /// stays.
        /// </summary>
        public Dictionary<string, CloudEntity>	 DeletedProperties {  get; set; }
        private CloudDocumentEntityManager CloudDocumentEntityManager => ProcessingContext.DocumentEntityManager as CloudDocumentEntityManager;
        public GuardianCloudProcessingManager(PropertyProcessingContext context) : base(context) { }

        /// <summary>
        /// Only items that pass EnsureIsValidItem and carry a processing payload are wrapped; the
        /// rest never reach the cleanup.
        /// </summary>
        public override ProcessingResult ProcessCleanup_ENTRYONLY(ProcessingOptions processingOptions,
            IEnumerable<IPropertyItem> entitiesToProcess, 
            bool showProgressbar = false, 
            Window ownerWindow = null)
        {
            EntitiesWrappersToProcess = entitiesToProcess
                .Where(x => x.EnsureIsValidItem() && x.HasProcessingPayload)
                .Select(x => new ProcessingItemWrapper(x)).ToList();
            return ProcessCleanupNEW(processingOptions, showProgressbar);
        }
        public void ResetModifications() {
            AddedOrModifiedProperties = new Dictionary<string, AddOrEditDetail<CloudEntity>>();
            DeletedProperties = new Dictionary<string, CloudEntity>();
        }
        /// <summary>
        /// Order matters here. Change records are ensured, the dictionaries are cleared, each
        /// property type is mapped, everything is committed in one call, and only then are usages
        /// transferred for the committed items.
        /// </summary>
        private ProcessingResult ProcessCleanupNEW(ProcessingOptions processingOptions, bool showProgressbar = false, Window ownerWindow = null) {
            List<CloudPropertyChangesetV2> v2APIChangeSets = null;
            ProcessingResult result = new ProcessingResult(); 
            // A null or empty wrapper list returns an empty result before any progress dialog is
            // created.
            if(!EntitiesWrappersToProcess?.Any() ?? true) {
                return result;
            }

            if(showProgressbar) {
                ProgressHelper = ProgressViewHelper.SetupNewProgressDialog(ownerWindow, Resources.LoadIntersepterManager_Progressbar_Title, Resources.Common_Initializing_Cleanup, 100);
                ProgressHelper.ProgressViewModel.ShowDoubleProgressBar = true;
            }

            try {
                // Records must exist before mapping starts. DeleteProperty and
                // RegisterModification only flag a ChangeRecord that is non-null, and the commit
                // drops null records, so an item without one would be sent with no record.
                DocumentEntityManager.EnsureChangeRecords(EntitiesWrappersToProcess.Select(x => x.PropertyItem));
                ResetModifications();
                SetProgress(null, Resources.Cleanup_Gathering_data_for_optimization, completeSteps: 35);
                UpdateEntitiesForChangeRecordAndMapState(true);

                // Distinct keeps each group handler to a single run per type. Items whose
                // PropertyType has no value are left out of the cleanup.
                var allPropertyTypesInScope = EntitiesWrappersToProcess?.Where(x => x.PropertyItem.PropertyType.HasValue)
                    .Select(x => x.PropertyItem.PropertyType.Value).Distinct().ToList();

                SetProgress(Resources.Common_Cleanup_in_progress, Resources.Common_Cleaning_up_project_properties, 10, 100, string.Empty, 0, 100);
                allPropertyTypesInScope.ForEach(x => ProcessCloudPropertyCleanup(result, x));

                //Finish up
                SetProgress(null, Resources.Common_Finishing_process, completeSteps: 60);

                var transName = processingOptions.TransactionGroupName;
                // Blocks until the cloud service answers. If modResult is null, the changesets and
                // affected properties simply end up null.
                var modResult = this.CommitModification(transName);
                v2APIChangeSets = modResult?.CloudPropertyChangesetsSuccesskBackingField?.ToList();
                result.AffectedCloudProperties = modResult?.AffectedCloudPropertieskBackingField?.ToList();
                // Reached only when the commit returned without throwing; an exception jumps to
                // the catch instead.
                result.CommittedSuccessfully = true;

                //Transfer results
                var cdem = DocumentEntityManager as CloudDocumentEntityManager;
                // Both merge targets and renamed items are modified entries, and both are passed
                // on. No GuardianPropertyManager is given, so if the context's relation store is
                // null the transfer does nothing.
                List<IPropertyItem> findings = AddedOrModifiedProperties.Values.Select(x => (IPropertyItem)x.MainObject).ToList();
                TransferScanResultsFromSourceToDest(
                    findings,
                    cdem,
                    null,
                    ProcessingContext.ElementRelationStore);

                findings = DeletedProperties.Values.Select(x => (IPropertyItem)x).ToList();
                TransferScanResultsFromSourceToDest(
                    findings,
                    cdem,
                    null,
                    ProcessingContext.ElementRelationStore);

                SetProgress(null, Resources.Common_Finishing_process, completeSteps: 100);
                ProgressHelper?.ProgressViewModel.SetProcessSuccessFullyFinished();
            }
            catch {
                // The dialog is marked cancelled and the exception is rethrown, so no partial
                // result reaches the caller.
                ProgressHelper?.ProgressViewModel.SetProcessSuccessFullyCancelled();
                throw;
            }
            result.CloudChangesets = v2APIChangeSets;
            return result;
        }
        /// <summary>
        /// Moves usages from each mapped item to the document item that matches its mapping
        /// destination. Items that are unmapped or flagged as cleanup mappings are skipped. The
        /// relation store comes from the parameter and falls back to the GuardianPropertyManager's
        /// document-level store.
        /// </summary>
        public void TransferScanResultsFromSourceToDest(IEnumerable<IPropertyItem> entityList, CloudDocumentEntityManager dem, GuardianPropertyManager gpm, ElementRelationInfoStore elementRelationStore) {
            var relStore = elementRelationStore ?? gpm?.DocumentLevelElementRelationStore;
            if(dem == null || relStore == null)
                return;

            var mappedEntities = entityList.Where(x => x.IsMapped && !x.IsCleanupMapping).ToList();

            //Check the related and transfer usages
            if(mappedEntities?.Any() ?? false) {
                foreach(var item in mappedEntities) {
                    var destPI = (item as IMappableItem)?.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier;
                    if(destPI != null) {
                        // Searches every property item of the document manager once per mapped
                        // entity, taking the first whose UPI is conceptually equal to the
                        // destination identifier.
                        var matchingItem = dem.GetAllPropertyItems()
                            .FirstOrDefault(x => x.UPI.AsPropertyIdentifier().AreConceptuallyEqual(destPI));
                        if(matchingItem != null) {
                            // The source element is found by comparing the cached cloud object's
                            // guid with the item's own cloud property guid.
                            var relatedElement = relStore.CachedElementInfo
                                .FirstOrDefault(x => x.CloudObject?.CloudPropertyGuid == item.UPI.ElementIdWrapper.CloudPropertyGuid);
                            
                            var toRelatedElement = RelatedElementInfo.Create(null, matchingItem.GetDataObject(), true, item.PropertyType);
                            // Usages move only when both ends resolve; otherwise that item is
                            // skipped silently.
                            if(relatedElement != null && toRelatedElement != null) {
                                relStore.TransferUsages(relatedElement, toRelatedElement);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Synchronous wrapper over the async commit. The inner await uses ConfigureAwait(false),
        /// so its continuation does not need the caller's synchronization context. That lets this
        /// blocking wait complete even when called from the UI thread.
        /// </summary>
        public CloudPropertyChangeResultV2 CommitModification(string transactionName = null) => 
            perform_CommitModification(transactionName).ConfigureAwait(false).GetAwaiter().GetResult();
        /// <summary>
        /// Builds one change payload from both dictionaries. A null or empty transaction name falls
        /// back to the cleanup caption, and the payload is sent as the license user's Guardian
        /// processing change.
        /// </summary>
        private async Task<CloudPropertyChangeResultV2> perform_CommitModification(string transactionName = null) {
            if(string.IsNullOrEmpty(transactionName))
                transactionName = Resources.Guardian_TransactionGroup_Cleanup;

            var changeData = new CloudPropertyChangeDataV2();
            changeData.WorkspaceGuid = ProcessingContext.GuardianContext.WorkspaceInfo.WorkspaceGuid;
            changeData.ChangeCaption = transactionName;
            changeData.AddedOrModifiedCloudProperties = this.AddedOrModifiedProperties.Values.Select(x =>
                new AddOrEditCloudPropertyDetail() { 
                    CloudProperty = x.MainObject.CloudProperty, 
                    ModifyContent = x.Modify_Content, 
                    ModifyFull = x.Modify_Full,
                    ModifyName = x.Modify_Name
                }
            ).ToList();

            // Deleted properties are sent only as their unique ids, not as full objects.
            changeData.DeletedCloudPropertyGuids = this.DeletedProperties.Values.Select(x => x.GetCloudPropertyUniqueId()).ToList();

            // Records that are missing or are not CloudPropertyChangeRecordV2 become null in the
            // cast and are filtered out two lines below.
            var changeRecords = this.AddedOrModifiedProperties.Values.Select(x => x.MainObject.ChangeRecord as CloudPropertyChangeRecordV2).ToList() ?? new List<CloudPropertyChangeRecordV2>();
            changeRecords.AddRange(this.DeletedProperties.Values.Select(x => x.ChangeRecord as CloudPropertyChangeRecordV2));
            changeData.ChangeRecords = changeRecords.Where(x => x != null).ToList();

            changeData.IsForGuardianProcessing = true;

            return await MelreNixAppHelper.Instance.ProcessCloudPropertyChangesV3(
                ProcessingContext.GuardianContext.LicenseInfo.UserName, changeData).ConfigureAwait(false);
        }

        /// <summary>
        /// Marks the entity for deletion. Any pending edit under the same id is dropped first, so a
        /// deleted property is never also sent as modified.
        /// </summary>
        public void DeleteProperty(CloudEntity deletedEntity) {
            var deletedProperties_Key = deletedEntity.GetCloudPropertyUniqueId();

            if(AddedOrModifiedProperties.ContainsKey(deletedProperties_Key)) {
                AddedOrModifiedProperties.Remove(deletedProperties_Key );
            }
            if(!DeletedProperties.ContainsKey(deletedProperties_Key)) {
                DeletedProperties.Add(deletedProperties_Key, deletedEntity);
            }
            if(deletedEntity.ChangeRecord != null) {
                deletedEntity.ChangeRecord.ChangeType = 2; //UPDATE TO DELETE
                deletedEntity.ChangeRecord.IsMappingProcessed = true;
            }
        }
        /// <summary>
        /// Registers an edit only when at least one of the content, full or name flags is set. For
        /// example, a detail with all three flags false returns at once and leaves both
        /// dictionaries unchanged.
        /// </summary>
        public void RegisterModification(AddOrEditDetail<CloudEntity> modifiedEntity) {
            if(!modifiedEntity.Modify_Content && !modifiedEntity.Modify_Full && !modifiedEntity.Modify_Name)
                return;

            var cloudProperty = modifiedEntity.MainObject.GetCloudPropertyUniqueId();
            if(AddedOrModifiedProperties.ContainsKey(cloudProperty)) {
                AddedOrModifiedProperties[cloudProperty] = modifiedEntity;
            }
            else {
                AddedOrModifiedProperties.Add(cloudProperty, modifiedEntity);
            }
            if(modifiedEntity.MainObject.ChangeRecord != null) {
                // ChangeType becomes 3 only when it is unset, so a value set earlier, such as 2
                // from DeleteProperty, is kept.
                if(!modifiedEntity.MainObject.ChangeRecord.ChangeType.HasValue) {
                    modifiedEntity.MainObject.ChangeRecord.ChangeType = 3; //UPDATE BY DEFAULT
                }
                modifiedEntity.MainObject.ChangeRecord.IsMappingProcessed = true;
            }
        }
        /// <summary>
        /// For each item with a payload whose data object is a CloudProperty, applies its mapping.
        /// With no destination identifier, the item is deleted. If another document property
        /// already has the destination name, the item is merged into it. Otherwise the item is
        /// renamed to the destination name. HasMappingEdits reports whether any of these happened.
        /// </summary>
        public PropertyItemProcessingDetails ProcessMapping(IEnumerable<IPropertyItem> propertyItems) {
            var hasEdits = false;
            var result = new PropertyItemProcessingDetails();
            var docWrapper = ProcessingContext.DocumentEntityManager.DocumentWrapper;
            var cloudDocument = docWrapper.GetCloudDocument();
            foreach(var propertyItem in propertyItems.Where(x => x.HasProcessingPayload)) {
                var cloudEntity = propertyItem as CloudEntity;
                var propertyItemCloudProperty = propertyItem.GetDataObject() as CloudProperty;
                if(propertyItemCloudProperty != null) {
                    // The transform info records the item's unique id and later gets the change
                    // type chosen below. It is attached to the change record even when nothing was
                    // changed.
                    var trInfo = new PropertyInstanceTransformInfo() { ROrCUid = (propertyItem as IMappableItem).GetCloudPropertyUniqueId()};
                    var mi = (propertyItem as IMappableItem).MappingContainer.MappingInfo;
                    var destPI = mi?.DestinationPropertyIdentifier;
                    AddOrEditDetail<CloudEntity> aoeDetail = null;
                    if(mi != null) {
                        if(destPI != null) {
                            // The name lookup ignores case and uses the item's own property type.
                            // For example, destination "Hatch A" finds a document property "hatch
                            // a"; if that property is the item itself (same guid), the lookup is
                            // treated as a miss and the item is renamed instead of merged.
                            var allMatchingPropertyTypesOfDestPI = GetMatchingElementFromDocument(cloudDocument, destPI, true, (int?)propertyItem.PropertyType) as CloudProperty;
                            if(allMatchingPropertyTypesOfDestPI != null
                                && String.Equals(allMatchingPropertyTypesOfDestPI.CloudPropertyGuid, 
                                                 propertyItemCloudProperty.CloudPropertyGuid)
                            ) {
                                //The matching document-level cloud property has
                                //the same guid so its the mapping processed item...
                                //...so make sure it does not appear as a mapping destination
                                allMatchingPropertyTypesOfDestPI = null;
                            }
                            // Merge path. The item is deleted, its destination guid is recorded,
                            // and the existing document property is added to the entity bag so it
                            // can appear among the modified items.
                            if(allMatchingPropertyTypesOfDestPI != null) {
                                result.AllDestinationIdStringList.Add(allMatchingPropertyTypesOfDestPI.CloudPropertyGuid);
                                trInfo.ChTy = 2; //DELETED: MERGE TO
                                DeleteProperty(cloudEntity);
                                result.DeletedItems.Add(cloudEntity);
                                var mergeWithEntity = ProcessingContext.DocumentEntityManager.AddEntityToBag(allMatchingPropertyTypesOfDestPI) as CloudEntity;
                                if(mergeWithEntity != null) {
                                    // All three flags are false, so RegisterModification ignores
                                    // this detail unless AdditionalProcessingPayload sets a flag.
                                    aoeDetail = new AddOrEditDetail<CloudEntity>() { 
                                        MainObject = mergeWithEntity, 
                                        Modify_Name = false, Modify_Full = false, Modify_Content = false 
                                    };
                                    result.ModifiedItems.Add(mergeWithEntity);
                                }
                                hasEdits = true;
                            }
                            else if(allMatchingPropertyTypesOfDestPI == null) {
                                //0 - Update entity caption
                                propertyItemCloudProperty.PropertyBasicInfo.PropertyName = destPI.ItemName;
                                cloudEntity.Caption = propertyItemCloudProperty.PropertyBasicInfo.PropertyName;
                                if(cloudEntity.ChangeRecord?.MappingState != null) {
                                    // The rename flag is recorded on the mapping state when there
                                    // is one; the name change is registered either way.
                                    cloudEntity.ChangeRecord.MappingState.WasRenameCandidate = true;
                                }
                                result.ModifiedItems.Add(cloudEntity);
                                //1 - Modify Name change record
                                trInfo.ChTy = 3; //UPDATE to rename only
                                aoeDetail = new AddOrEditDetail<CloudEntity>() { 
                                    MainObject = cloudEntity, 
                                    Modify_Name = true, 
                                    Modify_Full = false, 
                                    Modify_Content = false 
                                };
                                hasEdits = true;
                            }
                        }
                        else {
                            // The item has mapping info but no destination identifier, so it is
                            // deleted without a merge target.
                            trInfo.ChTy = 2; //DELETED: MERGE TO
                            DeleteProperty(cloudEntity);
                            result.DeletedItems.Add(cloudEntity);
                            hasEdits = true;
                        }
                    }

                    if(aoeDetail != null){
                        // The payload runs before registration, so any flag it changes on the
                        // detail decides whether RegisterModification keeps it.
                        cloudEntity.AdditionalProcessingPayload?.Invoke(aoeDetail, docWrapper);
                        RegisterModification(aoeDetail);
                    }

                    if(cloudEntity.ChangeRecord != null) {
                        // When the mapping info is null, trInfo is still stored here, but with
                        // ChTy never set.
                        cloudEntity.ChangeRecord.PostProcessingPITI = trInfo;
                    }
                }
            }

            result.HasMappingEdits = hasEdits;
            return result;
        }
        /// <summary>
        /// When no propertyType is passed, the identifier's PropertyType.Value is used, which
        /// throws InvalidOperationException if that is also null.
        /// </summary>
        public static object GetMatchingElementFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool ignoreCase, int? propertyType = null)
            => document.GetMatchingElementFromDocument_ensure(propertyIdentifier.ItemName, ignoreCase, propertyType ?? propertyIdentifier.PropertyType.Value);

        /// <summary>
        /// Sends the pending items of one property type to that type's group handler. Material,
        /// Subcategory and ViewTemplate run no handler here, and neither does any type not listed
        /// in the switch.
        /// </summary>
        private void ProcessCloudPropertyCleanup(ProcessingResult result, PropertyType? forPropertyType) 
        {
            PropertyItemProcessingDetails processingDetails = null;
            if(forPropertyType != null) {
                switch(forPropertyType) {
                    case PropertyType.Material:
                    case PropertyType.Subcategory:
                    case PropertyType.ViewTemplate:
                        //Do nothing as they are handled as COMMON
                        break;

                    //Specific
                    case PropertyType.FillPattern: processingDetails = CloudFillPatternsGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.FillPattern).ToList()); break;
                    case PropertyType.LineStyle: processingDetails = CloudLineStylesGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.LineStyle).ToList()); break;
                    case PropertyType.LinePattern: processingDetails = CloudLinePatternsGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.LinePattern).ToList()); break;
                    case PropertyType.SystemFamily: processingDetails = CloudSystemFamilyTypeGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.SystemFamily).ToList()); break;
                    case PropertyType.ViewFilter: processingDetails = CloudViewFiltersGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.ViewFilter).ToList()); break;
                    case PropertyType.SharedParameter: processingDetails = CloudSharedParametersGroupItem.ProcessMapping(this, GetPendingPropertyItems(PropertyType.SharedParameter).ToList()); break;
                }
            }

            // This is called even when no handler ran, and then processingDetails is null.
            result.AcquiredFrom(processingDetails, true);
        }
    }
}
