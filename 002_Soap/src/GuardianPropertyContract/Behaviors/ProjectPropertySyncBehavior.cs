/*
 * Synchronizes one or many project property items in a Revit document with their cloud
 * counterparts, held as CloudProperty objects in GuardianPropertyRepresentation. For a single
 * item, SyncProperty_woLinking opens a TransactionGroup and writes to the project element or
 * category through ApplyPropertyChangesToProject. It then builds an upload detail and sends it
 * through the cloud upload or the mapping-rename path, and either commits the group and refreshes
 * sync state or restores snapshots and rolls everything back. SyncMultipleProperty_woLinking
 * follows the same order for a list, using one Revit transaction and one upload call. Revit work
 * runs through syncDataProvider.Dispatcher.Invoke. AssociatedPropertyItem is set on the behavior
 * only for the span of one single-item sync.
 */
using Soap.CloudProperties.Models;
using Soap.Extensions;
using Soap.Models;
using Autodesk.Revit.DB;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Primary means the project-side item and secondary means the cloud-side item (syncToItem).
    /// TakePrimary pushes project values into a cloned cloud property for upload, and TakeSecondary
    /// writes the cloud values into the project element or category.
    /// </summary>
    public class ProjectPropertySyncBehavior : SyncBehaviorBase
    {
        public ProjectPropertySyncBehavior(IPropertyItem propertyItem) : base(propertyItem)
        {
        }

        /// <summary>
        /// Removes the cloud link stored for this item under the current workspace, then recomputes
        /// its sync state; nothing else changes when storage clearing reports failure.
        /// </summary>
        public override void RemoveSyncLink(ISyncDataProvider syncDataProvider)
        {
            // Invoke runs the delegate synchronously on the dispatcher's thread, so the Revit
            // document and UI-bound item are touched from that thread and the caller waits for
            // completion.
            syncDataProvider.Dispatcher.Invoke(() =>
            {
                var workspaceInfo = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
                string localWorkspaceId = workspaceInfo.WorkspaceGuid;

                // The item's data object is used when it is an Element; otherwise the element is
                // looked up by the id of the item's Revit category.
                var currentElement = this.PropertyItem.GetDataObject() as Element ?? syncDataProvider.RevitDocument.GetElement(this.PropertyItem.GetRevitCategory(this.PropertyItem.DocumentEntityManager.DocumentWrapper).Id);
                var isSuccessful = Soap.CloudProperties.RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage(syncDataProvider.RevitDocument, currentElement, localWorkspaceId);

                if (isSuccessful)
                {
                    // The reset and repopulate happen only for items derived from
                    // NotifyPropertyBase; any other item keeps its old sync state even after
                    // storage was cleared.
                    if (this.PropertyItem is Soap.MVVM.NotifyPropertyBase notifyItem)
                    {
                        // Change notifications are muted while sync fields are reset and refilled,
                        // so bindings do not react to each intermediate value.
                        notifyItem.SupressPropertyChangedEvent = true;

                        try
                        {
                            this.PropertyItem.ResetSyncItems(false, true);

                            // PopulateSyncItems recomputes counterparts for just this one item
                            // rather than the whole list.
                            syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { this.PropertyItem });
                        }
                        finally
                        {
                            // Runs in finally so notifications are turned back on and one
                            // aggregated refresh is raised even when repopulating throws.
                            notifyItem.SupressPropertyChangedEvent = false;
                            this.PropertyItem.RefreshSyncProperties();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Batch version of the sync that expects every item in propertyList to carry a
        /// ProjectPropertySyncBehavior. All project edits run in one transaction first; only when
        /// it commits are upload details built, sent in a single call and processed per item.
        /// Returns null when the transaction did not commit or nothing was uploaded.
        /// </summary>
        public static async Task<Models.CloudPropertyChangeResultV2> SyncMultipleProperty_woLinking(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, List<IPropertyItem> propertyList, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, Window ownerWindow, Soap.LoadIntersepter.ElementIdWrapper mainElementId = null)
        {
            Models.CloudPropertyChangeResultV2 cloudPropertyChangeResult = null;
            IPropertyItem syncToItem = null;

            var elementRelationStore = context.ElementRelationStore;
            try
            {
                // Each item is applied inside one shared Revit transaction; the flag is true only
                // when that transaction's Commit returns Committed.
                bool pseudoSuccess = ApplyPropertyChangesToProject_Multiple(context, propertyList, options, syncDataProvider, ownerWindow);

                if (pseudoSuccess)
                {
                    // Each item's upload target is its CounterpartSyncableItem, falling back to
                    // CounterpartWithSameName; the detail may be null when the options call for no
                    // upload, and the pair is kept so that item still gets its state updated.
                    List<Tuple<IPropertyItem, AddOrEditCloudPropertyDetail>> addOrEditDetailListTuple = propertyList.Select(x =>
                                 new Tuple<IPropertyItem, AddOrEditCloudPropertyDetail>(x, (x.SyncBehavior as ProjectPropertySyncBehavior).GetCloudPropertyUploadDetail(x.CounterpartSyncableItem ?? x.CounterpartWithSameName, options))).ToList();

                    PropertyType? property_Type = null;
                    // The property type only selects the change caption. With mainElementId it is
                    // the type of the item whose element or category id equals
                    // mainElementId.ElementIdInt, and it stays null if none match, leaving the
                    // caption unset.
                    if (mainElementId != null)
                    {
                        property_Type = propertyList?.Where(x => x.GetElementOrCategoryId()?.GetIdValue() == mainElementId.ElementIdInt)?.FirstOrDefault()?.PropertyType;
                    }
                    else
                    {
                        property_Type = propertyList?.FirstOrDefault()?.PropertyType;
                    }

                    // Null details are dropped; if none remain, UploadPropertyToCloudAsync returns
                    // null without contacting the cloud.
                    var cloudPropertyChangeSoapResult = await UploadPropertyToCloudAsync(addOrEditDetailListTuple.Select(x => x.Item2).Where(x => x != null).ToList(), property_Type).ConfigureAwait(false);
                    cloudPropertyChangeResult = cloudPropertyChangeSoapResult;

                    foreach (Tuple<IPropertyItem, AddOrEditCloudPropertyDetail> addOrEditDetailTuple in addOrEditDetailListTuple)
                    {
                        bool localSuccess;
                        var itemSyncBehavior = addOrEditDetailTuple.Item1.SyncBehavior as ProjectPropertySyncBehavior;
                        if (addOrEditDetailTuple.Item2 != null)
                        {
                            // Each behavior matches failures against its own item's
                            // CloudPropertyGuid, so one failed item does not fail the others; the
                            // replacement name it reports is not used in the batch path.
                            localSuccess = itemSyncBehavior.ProcessChangeResultsForSuccessOrFailure(options, syncDataProvider, cloudPropertyChangeResult, addOrEditDetailTuple.Item2, out string replacedWithItemName);
                        }
                        else
                        {
                            // Items that had nothing to upload count as locally successful and
                            // still get their sync state refreshed.
                            localSuccess = true;
                        }

                        if (localSuccess)
                        {
                            // syncToItem is still null here, so UpdateObjectState skips the
                            // primary-replacement branch and the later cleanup of primaries
                            // pointing at the secondary; only the reset, repopulate and analytics
                            // steps run.
                            itemSyncBehavior.UpdateObjectState(syncToItem, options, syncDataProvider, startNewTransaction, false, null, null);
                        }
                    }
                }

                return cloudPropertyChangeResult;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns an associated item only when the caller chose a sync target other than the
        /// item's original counterpart. Example: original counterpart guid A, chosen target guid B,
        /// so A differs from B and the associated list is searched for the first entry whose
        /// RevitEntity check accepts B; if both guids are A, null is returned. Each associated item
        /// must be a RevitEntity for the cast to succeed.
        /// </summary>
        private IPropertyItem GetPrimaryPropertyForAssociatedProperty(List<IPropertyItem> associatedProperties, IPropertyItem syncToItem)
        {
            IPropertyItem primaryPropertyItem = null;
            // The original counterpart is the syncable one when present, otherwise the same-name
            // one.
            var orginallySyncToCPItem = this.PropertyItem.CounterpartSyncableItem ?? this.PropertyItem.CounterpartWithSameName;

            if (orginallySyncToCPItem != null && syncToItem != null && !object.Equals(orginallySyncToCPItem.UPI.ElementIdWrapper.CloudPropertyGuid, syncToItem.UPI.ElementIdWrapper.CloudPropertyGuid))
            {
                if (associatedProperties != null && associatedProperties.Any() && syncToItem != null)
                {
                    primaryPropertyItem = associatedProperties.FirstOrDefault(x => ((Soap.NewDocLoader.Entity.RevitEntity)x).CheckAssociatedPrimaryPropertyItem(syncToItem.GuardianPropertyRepresentation.CloudPropertyGuid));
                }
            }

            return primaryPropertyItem;
        }

        /// <summary>
        /// Single-item sync. Project changes, the cloud update and any re-apply against a
        /// replacement item all run inside one TransactionGroup. It is assimilated on success; on
        /// failure both items get their pre-sync representations back and every grouped transaction
        /// is rolled back.
        /// </summary>
        public override async Task SyncProperty_woLinking(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, IPropertyItem syncToItem, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, Window ownerWindow, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback, List<IPropertyItem> associatedPropertyItems = null)
        {
            var elementRelationStore = context.ElementRelationStore;
            // The group gathers the transactions started by the project update and the mapping
            // processing, so they can become one undo entry or be undone together.
            var syncTransactionGroup = new TransactionGroup(syncDataProvider.RevitDocument);

            try
            {
                IPropertyItem effectiveSecondaryItem = syncToItem;
                bool analyticsGathered = false;
                bool updatedPrimaryCPSuccess = false;

                // An associated primary found for the chosen target becomes AssociatedPropertyItem
                // for this sync only; it is cleared again before the method returns normally.
                var primaryPropertyForAssociatedSyncItem = GetPrimaryPropertyForAssociatedProperty(associatedPropertyItems, syncToItem);

                if (primaryPropertyForAssociatedSyncItem != null)
                {
                    this.AssociatedPropertyItem = primaryPropertyForAssociatedSyncItem;
                }

                Models.CloudProperty orignalPrimaryCP = null;
                Models.CloudProperty originalSecondaryCP = null;

                // Deep-cloned snapshots are taken before anything runs, because
                // ApplyPropertyChangesToProject replaces the primary's representation and
                // GetEffectiveCloudPropertyObject can replace the target's; the failure branch
                // restores them from these copies.
                if (this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation != null)
                {
                    orignalPrimaryCP = Utils.SoapCommonUtils.DeepClone(this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation);
                }

                if (syncToItem?.GuardianPropertyRepresentation != null)
                {
                    originalSecondaryCP = Utils.SoapCommonUtils.DeepClone(syncToItem.GuardianPropertyRepresentation);
                }

                string transactionName = SyncBehaviorBase.GetTransasctionNameFromOptions(options, this.MainOrAssociatedPropertyItem.PropertyType);
                // The group starts only after the snapshots, so a failure while cloning leaves no
                // open group.
                syncTransactionGroup.Start(transactionName);

                try
                {
                    bool projectPropertyUpdateSuccess = this.ApplyPropertyChangesToProject(context, effectiveSecondaryItem, options, syncDataProvider, startNewTransaction, ownerWindow, out analyticsGathered);

                    // When the project update fails, updatedPrimaryCPSuccess stays false and the
                    // whole group is rolled back below.
                    if (projectPropertyUpdateSuccess)
                    {
                        // Marks the item as mid-sync; ResetSyncItems in this class clears the flag
                        // again.
                        this.MainOrAssociatedPropertyItem.SyncAttemptInProcess = true;

                        // A null detail means nothing needs to go to the cloud, and that case
                        // counts as success further down.
                        var addOrEditCPDetail = this.GetCloudPropertyUploadDetail(syncToItem, options);
                        string newCPNameFromContext = null;
                        IPropertyItem effectiveItemToReplace = effectiveSecondaryItem;
                        string orignalDeletedCPGuid = null;

                        if (addOrEditCPDetail != null)
                        {
                            CloudPropertyChangeResultV2 result = null;

                            // Rename requests go through mapping processing, which can report the
                            // name of an existing cloud property to use instead; other requests
                            // are uploaded directly.
                            if (addOrEditCPDetail.ModifyName ?? false)
                            {
                                newCPNameFromContext = null;

                                bool isCloudUpdateSuccessful = SyncBehaviorBase.UpdateCloudProperty_mappingProcessing(context?.GuardianPropertyManager.SyncDataProvider.CounterpartContext, this.MainOrAssociatedPropertyItem, effectiveSecondaryItem, addOrEditCPDetail, out newCPNameFromContext, ownerWindow, options, false, transactionName);
                                updatedPrimaryCPSuccess = isCloudUpdateSuccessful;
                            }
                            else
                            {
                                result = await UploadPropertyToCloudAsync(new List<AddOrEditCloudPropertyDetail> { addOrEditCPDetail }, this.MainOrAssociatedPropertyItem.PropertyType).ConfigureAwait(false);
                                // Success needs at least one successful changeset and no failed
                                // entry. Example: one success plus one failure gives true &&
                                // !true, which is false.
                                updatedPrimaryCPSuccess = (result?.CloudPropertyChangesetsSuccesskBackingField?.Any() ?? false) && !(result?.FailedPropertyInfokBackingField?.Any() ?? false);
                            }

                            // Results are checked when the cloud call succeeded or reported
                            // failures, unless mapping already supplied a replacement name. With a
                            // null result, as after a successful rename, no failure is found, so
                            // the detail's property is added to the secondary side and true is
                            // returned.
                            if ((updatedPrimaryCPSuccess || (result?.FailedPropertyInfokBackingField?.Any() ?? false)) && string.IsNullOrEmpty(newCPNameFromContext))
                            {
                                updatedPrimaryCPSuccess = ProcessChangeResultsForSuccessOrFailure(options, syncDataProvider, result, addOrEditCPDetail, out newCPNameFromContext);
                            }

                            // A replacement name, from mapping or from a failure entry, means the
                            // target should become the existing cloud item with that name: the
                            // invalid destination is dropped, the destination is refreshed by
                            // name, and project changes are applied again against it.
                            if (!string.IsNullOrEmpty(newCPNameFromContext))
                            {
                                bool replacedFailedPrimaryItem = syncDataProvider.RemoveInvalidDestinationItem(addOrEditCPDetail.CloudProperty.CloudPropertyGuid);

                                if (replacedFailedPrimaryItem)
                                {
                                    // The guid is recorded only when the invalid destination was
                                    // actually removed, so the later cleanup only looks for
                                    // primaries still pointing at a removed property.
                                    orignalDeletedCPGuid = addOrEditCPDetail.CloudProperty.CloudPropertyGuid;
                                }

                                // trigger this refresh even if the remove operation is not successful, in cases when Primary & Associated Name Sync done together with equivalent primary
                                var matchingExistingDestinationItem = syncDataProvider.RefreshDestinationElementByName(newCPNameFromContext, (int)this.MainOrAssociatedPropertyItem.PropertyType.Value);
                                // When no destination matches the name, this becomes null, and
                                // UpdateObjectState then skips the primary-replacement step.
                                effectiveItemToReplace = matchingExistingDestinationItem;

                                if (matchingExistingDestinationItem != null)
                                {
                                    // This re-apply's return value is ignored and it overwrites
                                    // analyticsGathered; its edits are still part of the group and
                                    // are undone if the sync ends in rollback.
                                    ApplyPropertyChangesToProject(context, matchingExistingDestinationItem, options, syncDataProvider, startNewTransaction, ownerWindow, out analyticsGathered);
                                }
                            }

                            newCPNameFromContext = null;
                        }
                        else
                        {
                            updatedPrimaryCPSuccess = true;
                        }

                        if (updatedPrimaryCPSuccess)
                        {
                            this.UpdateObjectState(effectiveItemToReplace, options, syncDataProvider, startNewTransaction, analyticsGathered, orignalDeletedCPGuid, primaryItemReplacedCallback);
                        }
                    }

                    if (updatedPrimaryCPSuccess)
                    {
                        // Assimilate merges all committed transactions of the group into one undo
                        // step.
                        syncTransactionGroup.Assimilate();
                    }
                    else
                    {
                        // Restoring the snapshots keeps the in-memory items consistent with the
                        // document after RollBack undoes the grouped transactions.
                        if (orignalPrimaryCP != null)
                        {
                            this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation = orignalPrimaryCP;
                        }

                        if (originalSecondaryCP != null)
                        {
                            syncToItem.GuardianPropertyRepresentation = originalSecondaryCP;
                        }

                        syncTransactionGroup.RollBack();                        
                    }

                    // Clearing the associated item means the next sync on this behavior starts
                    // from the main item again.
                    if (this.AssociatedPropertyItem != null)
                    {
                        this.AssociatedPropertyItem = null;
                    }
                }
                catch
                {
                    throw;
                }

                orignalPrimaryCP = null;
                originalSecondaryCP = null;
            }
            finally
            {
                // The group is disposed on every path, including when an exception escapes.
                syncTransactionGroup?.Dispose();
            }
        }

        /// <summary>
        /// Decides whether one item's cloud change succeeded by looking for a failure entry whose
        /// proposed or read guid equals this item's CloudPropertyGuid. A missing result or missing
        /// entry counts as success and adds the uploaded property to the secondary side. On failure
        /// it warns the user, records the reason code on the item, and returns the failing
        /// property's name through replacedWithItemName.
        /// </summary>
        private bool ProcessChangeResultsForSuccessOrFailure(PropertySyncOptions options, ISyncDataProvider syncDataProvider, CloudPropertyChangeResultV2 result, AddOrEditCloudPropertyDetail addOrEditDetail, out string replacedWithItemName)
        {
            var cloudPropertyChangeFailureInfo = result?.FailedPropertyInfokBackingField?.FirstOrDefault(x => x.CloudPropertyGuidProposedOrRead == this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation.CloudPropertyGuid);

            if (cloudPropertyChangeFailureInfo == null)
            {
                replacedWithItemName = null;

                CloudProperty destinationSavedCPAfterReplaceOrNew = null;

                destinationSavedCPAfterReplaceOrNew = addOrEditDetail.CloudProperty;

                if (this.MainOrAssociatedPropertyItem.PropertyType == PropertyType.SystemFamily)
                {
                    destinationSavedCPAfterReplaceOrNew = addOrEditDetail.CloudProperty;
                }

                // Registers the property that was sent as the cloud-side copy, so the secondary
                // list reflects the upload without a reload.
                syncDataProvider.AddToSecondaryDocUponSuccess(destinationSavedCPAfterReplaceOrNew);

                return true;
            }

            // The dialog goes through the dispatcher because this can run in a continuation after
            // ConfigureAwait(false), off the UI thread.
            syncDataProvider.Dispatcher.Invoke(() =>
            {
                MessageDialogs.MessageDialog.ShowOKDialog(Soap.Properties.Resources.GuardianSync_ChangesForCloudPropertyFailed, MessageDialogs.MessageDialogStyle.Warning);
            });

            this.MainOrAssociatedPropertyItem.ProcessValidationIssue(cloudPropertyChangeFailureInfo.ReasonCode);

            replacedWithItemName = cloudPropertyChangeFailureInfo.CloudPropertyName;

            return false;
        }

        /// <summary>
        /// Refreshes sync state after a successful sync. When taking the secondary makes the
        /// primary invalid, a replacement primary is found, loaded and given the current
        /// representation, and the callback receives the old and new item. The state update then
        /// continues on the replacement; if none is found, the effective primary is null and
        /// nothing more happens.
        /// </summary>
        private void UpdateObjectState(IPropertyItem effectiveSecondaryItem, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, bool analyticsGathered, string orignalDeletedCPGuid, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            IPropertyItem effectivePrimayItem = this.MainOrAssociatedPropertyItem;
            if (effectiveSecondaryItem != null)
            {
                if (options.TakeSecondary)
                {
                    if (!syncDataProvider.CheckIfPrimaryItemIsValid(effectivePrimayItem))
                    {
                        // The first choice is an already loaded primary whose Name equals the
                        // secondary's cloud property name.
                        var replacedItem = syncDataProvider.PrimaryPropertyListRef.FirstOrDefault(x => string.Equals(x.Name, effectiveSecondaryItem.GuardianPropertyRepresentation?.PropertyBasicInfo.PropertyName));

                        if (replacedItem == null)
                        {
                            var projectDocumentWrapper = new Soap.LoadIntersepter.RevitDocumentWrapper(syncDataProvider.RevitDocument);
                            // A document search follows, keyed by the secondary's property
                            // identity; a second search that differs only in the fourth flag runs
                            // when the first finds nothing.
                            var docLatestMatchingElement = this.MainOrAssociatedPropertyItem.GetMatchingElementFromDocument(projectDocumentWrapper, effectiveSecondaryItem.GetPropertyIdentityForEntity()?.AsPropertyIdentifier(), true, false, out int ownerCatogory, null, false);

                            if (docLatestMatchingElement == null)
                            {
                                docLatestMatchingElement = this.MainOrAssociatedPropertyItem.GetMatchingElementFromDocument(projectDocumentWrapper, effectiveSecondaryItem.GetPropertyIdentityForEntity()?.AsPropertyIdentifier(), true, true, out ownerCatogory, null, false);
                            }

                            if (docLatestMatchingElement != null)
                            {
                                // A matching element is added to the primary loader, and its sync
                                // items are populated so it is ready to use as the new primary.
                                replacedItem = syncDataProvider.AddToPrimaryDocLoader(docLatestMatchingElement as Element);

                                if (replacedItem != null)
                                {
                                    var item = replacedItem.PreviewImage;
                                    syncDataProvider.PopulateSyncItems(new List<IPropertyItem>() { replacedItem });
                                }
                            }
                        }

                        if (replacedItem != null)
                        {
                            // The replacement takes over the representation the old primary ended
                            // the sync with.
                            replacedItem.GuardianPropertyRepresentation = this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation;
                        }

                        if (primaryItemReplacedCallback != null)
                        {
                            // Called even when no replacement was found, in which case it receives
                            // null as the new item.
                            primaryItemReplacedCallback(this.MainOrAssociatedPropertyItem, replacedItem);
                        }

                        effectivePrimayItem = replacedItem;
                    }
                }
            }

            if (effectivePrimayItem != null)
            {
                UpdateObjectStateForCurrentSituation(effectivePrimayItem, effectiveSecondaryItem, options, syncDataProvider, analyticsGathered, orignalDeletedCPGuid);
            }
        }

        /// <summary>
        /// Brings the primary, its counterparts and related primaries up to date after a sync. When
        /// a direction was taken or both sides were already identical, it relinks and repopulates,
        /// refreshes counterpart copies and previews for content or name changes, and clears
        /// primaries still pointing at the deleted or current cloud property. Otherwise it fully
        /// resets and repopulates. It then gathers analytics unless already gathered. Callers pass
        /// a non-null effectivePrimayItem, because its representation is read before the null
        /// check.
        /// </summary>
        private static void UpdateObjectStateForCurrentSituation(IPropertyItem effectivePrimayItem, IPropertyItem effectiveSecondaryItem, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool analyticsGathered, string orignalDeletedCPGuid) // lgtm [cs/too-many-parameters]
        {
            bool takePrimary = options.TakePrimary;
            bool takeSecondary = options.TakeSecondary;
            bool updateContent = options.ModifyContent;
            bool updateName = options.ModifyName;

            CloudProperty effectivePrimaryCP = effectivePrimayItem.GuardianPropertyRepresentation;

            if (takePrimary || takeSecondary || options.ArePrimaryAndToSyncIdentical)
            {                
                if (effectivePrimayItem != null)
                {
                    // The first flag resets the sync counterpart and the second keeps
                    // CounterpartWithSameName for now; the same-name link is dropped further down
                    // only when a syncable counterpart exists too.
                    effectivePrimayItem.ResetSyncItems(true,false);
                }

                if (options.LinkProperties)
                {
                    // After ApplyPropertyChangesToProject the primary's representation is the
                    // clone built from the cloud item, so the cookie stores that cloud guid as the
                    // link.
                    effectivePrimayItem.SyncCookieGuid = effectivePrimayItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                    if (effectiveSecondaryItem != null)
                    {
                        RefreshPrimaryItemSyncedToSelectedSecondary(effectivePrimayItem, effectiveSecondaryItem, syncDataProvider);
                    }
                }

                syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { effectivePrimayItem });

                // When both a syncable and a same-name counterpart are set, the same-name one is
                // dropped so only the syncable link remains.
                if (effectivePrimayItem.CounterpartWithSameName != null && effectivePrimayItem.CounterpartSyncableItem != null)
                {
                    effectivePrimayItem.CounterpartWithSameName = null;
                }               

                if (updateContent || updateName)
                {
                    CloudProperty effectiveCP = null;
                    Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase cloudDEM = null;

                    if (takePrimary)
                    {
                        if (options.LinkProperties)
                        {
                            // When pushing the project to a linked counterpart, the counterpart
                            // gets its own deep copy of the primary's property rather than sharing
                            // one instance.
                            effectivePrimayItem.CounterpartSyncableItem.GuardianPropertyRepresentation = Utils.SoapCommonUtils.DeepClone(effectivePrimaryCP);
                            RefreshPreviewImageForSecondaryItem(syncDataProvider, effectivePrimayItem.CounterpartSyncableItem, effectivePrimaryCP);
                            effectivePrimayItem.RefreshProperty(nameof(effectivePrimayItem.CounterpartSyncableItem));


                            effectiveCP = effectivePrimayItem.CounterpartSyncableItem.GuardianPropertyRepresentation;
                        }
                        else
                        {
                            // Without linking, the same-name counterpart is refreshed, and it must
                            // be set because its representation is read right after.
                            RefreshPreviewImageForSecondaryItem(syncDataProvider, effectivePrimayItem.CounterpartWithSameName, effectivePrimaryCP);
                            effectivePrimayItem.RefreshProperty(nameof(effectivePrimayItem.CounterpartWithSameName));
                            effectiveCP = effectivePrimayItem.CounterpartWithSameName.GuardianPropertyRepresentation;
                        }

                        // The cloud entity manager is only available when the provider is a
                        // ProjectToCloudSyncDataProvider; it is null otherwise.
                        cloudDEM = (syncDataProvider as ProjectToCloudSyncDataProvider)?.CloudDEM;
                        Utils.SoapCommonUtils.DoEvents(10);
                    }
                    else if (takeSecondary)
                    {
                        // For system families taken from the cloud, project parameters that are
                        // not synced are updated from the counterpart's property, syncable
                        // counterpart first.
                        if (effectivePrimayItem.PropertyType == PropertyType.SystemFamily)
                        {
                            ClientModel.SystemFamilyKinds.SystemFamilyOperations.UpdateNonSyncableAssociatedPropertyParameters((effectivePrimayItem.CounterpartSyncableItem ?? effectivePrimayItem.CounterpartWithSameName).GuardianPropertyRepresentation, effectivePrimayItem, effectivePrimayItem.DocumentEntityManager);
                        }

                        // Previews are reset and read again so the project item shows an image
                        // built from the new values.
                        effectivePrimayItem.ResetPreviewImages();
                        var item = effectivePrimayItem.PreviewImage;
                        if (effectivePrimayItem != null)
                        {
                            effectivePrimayItem.RefreshProperty(nameof(effectivePrimayItem.PreviewImage));
                        }

                        effectiveCP = effectivePrimayItem.GuardianPropertyRepresentation;
                    }

                    // System family parameter values are pushed through the adapter when the
                    // effective property carries parameters. The tuple holds the cloud kind, the
                    // primary's property name and the effective guid, and both direction flags are
                    // passed on.
                    if (effectivePrimayItem.PropertyType == PropertyType.SystemFamily && effectiveCP?.ParameterCollection?.Any() == true)
                    {
                        var effectivePrimayTuple = new Tuple<GuardianPropertyKinds, string, string>(effectiveCP.SystemFamilyTypeDetails.GuardianPropertyKind, effectivePrimayItem.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName, effectiveCP?.CloudPropertyGuid);

                        Soap.CloudProperties.DynamicParameters.GuardianParameterAdapator.PopulateGuardianParameterForCloudOrProject(effectivePrimayTuple, effectiveCP, cloudDEM, takePrimary, takeSecondary);
                    }
                }

                // Other primaries still tied to a removed cloud property or to the current
                // secondary are found through their duplicate, syncable or same-name counterparts,
                // fully reset and repopulated. The filter does not exclude effectivePrimayItem
                // itself, so it goes through this step again if its counterpart matches.
                if (!string.IsNullOrEmpty(orignalDeletedCPGuid) || effectiveSecondaryItem != null)
                {
                    string cloudCP = orignalDeletedCPGuid;
                    string cloudCP2 = effectiveSecondaryItem?.GetCloudPropertyUniqueId();

                    var primaryPropertyItem_SycnedToInvalidCP = syncDataProvider.PrimaryPropertyListRef.Where(x =>
                    {
                        // Only items that pass EnsureIsValidItem are checked, so stale items are
                        // skipped instead of being dereferenced.
                        if (x.EnsureIsValidItem())
                        {
                            // The non-empty checks stop a counterpart with no unique id from
                            // matching a null cloudCP or cloudCP2, since string.Equals(null, null)
                            // is true.
                            return (x.DuplicateCounterpartItems?.Any(y => !string.IsNullOrEmpty(y.GetCloudPropertyUniqueId()) && (string.Equals(y.GetCloudPropertyUniqueId(), cloudCP) || string.Equals(y.GetCloudPropertyUniqueId(), cloudCP2))) == true)
                                ||
                                (!string.IsNullOrEmpty(x.CounterpartSyncableItem?.GetCloudPropertyUniqueId()) && (string.Equals(x.CounterpartSyncableItem?.GetCloudPropertyUniqueId(), cloudCP) || string.Equals(x.CounterpartSyncableItem?.GetCloudPropertyUniqueId(), cloudCP2)))
                                ||
                                (!string.IsNullOrEmpty(x.CounterpartWithSameName?.GetCloudPropertyUniqueId()) && (string.Equals(x.CounterpartWithSameName?.GetCloudPropertyUniqueId(), cloudCP) || string.Equals(x.CounterpartWithSameName?.GetCloudPropertyUniqueId(), cloudCP2)));
                        }

                        return false;
                    }).ToList();

                    primaryPropertyItem_SycnedToInvalidCP.ForEach(x =>
                    {
                        x.ResetSyncItems(true, true);
                    });

                    syncDataProvider.PopulateSyncItems(primaryPropertyItem_SycnedToInvalidCP, false);
                }
            }
            else
            {
                // When no direction was taken and the two sides are not identical, the item is
                // fully reset, relinked if requested, and repopulated.
                if (effectivePrimayItem != null)
                {
                    effectivePrimayItem.ResetSyncItems(true, true);
                    if (options.LinkProperties)
                    {
                        effectivePrimayItem.SyncCookieGuid = effectivePrimayItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                    }

                    syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { effectivePrimayItem });
                }
            }

            // Mapping processing already collects analytics, so this runs only when it was not
            // used and project values were taken from the cloud.
            if (!analyticsGathered)
            {
                if (takeSecondary && !options.ArePrimaryAndToSyncIdentical)
                {
                    string soapCookie = Mapping.MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument);

                    List<ElementId> elementIds = new List<ElementId> { effectivePrimayItem.GetElementOrCategoryId() };
                    string transasctionName = SyncBehaviorBase.GetTransasctionNameFromOptions(options, effectivePrimayItem.PropertyType);
                    // Changesets are collected for this one element under the same transaction
                    // name the sync used, and the buffered changesets for the document cookie are
                    // then attached as element history.
                    Soap.Revit.Applications.SoapApplication.GetEventChangest(syncDataProvider.RevitDocument, soapCookie, new List<string> { transasctionName }, null, elementIds, null, Utils.OperationTracker.NewEntry());
                    var bufferedChangesets = Analytics.AnalyticsBuffer.Instance.GetBufferredChangests(soapCookie, false, false);

                    if (bufferedChangesets != null && bufferedChangesets.Any())
                    {
                        effectivePrimayItem.AcquireElementHistoryFromChangesetList(bufferedChangesets.Select(x => (IChangeset)x).ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Clears cached preview image URLs on the secondary item and on every destination item of
        /// the same type sharing the effective cloud guid, then resets and re-raises the preview
        /// and the caption. The secondary must be a CloudEntity for the caption refresh.
        /// </summary>
        static void RefreshPreviewImageForSecondaryItem(ISyncDataProvider syncDataProvider, IPropertyItem secondaryItem, CloudProperty effectivCP)
        {
            if (secondaryItem != null)
            {
                secondaryItem.GuardianPropertyRepresentation.PropertyBasicInfo.PreviewImageUrl = null;
                // Every destination item with the same cloud guid and a representation is cleared
                // as well, so stale images do not stay on duplicates of the same property.
                var sharedUPropertyInSecondary = syncDataProvider.GetAllDestinationItems(secondaryItem.PropertyType.Value).Where(x => string.Equals(x.GetCloudPropertyUniqueId(), effectivCP.CloudPropertyGuid) && x.GuardianPropertyRepresentation != null);

                sharedUPropertyInSecondary.ToList().ForEach(x =>
                {
                    x.GuardianPropertyRepresentation.PropertyBasicInfo.PreviewImageUrl = null;
                });

                secondaryItem.ResetPreviewImages();
                secondaryItem.RefreshProperty(nameof(secondaryItem.PreviewImage));
                (secondaryItem as CloudEntity).RefreshCaption();
            }
        }

        /// <summary>
        /// Finds other primaries currently synced with the same cloud property as the selected
        /// secondary, excluding this primary. It resets, repopulates and refreshes them so their
        /// sync state is recomputed now that this primary holds the link.
        /// </summary>
        static void RefreshPrimaryItemSyncedToSelectedSecondary(IPropertyItem effectivePrimayItem, IPropertyItem effectiveSecondaryItem, ISyncDataProvider syncDataProvider)
        {
            var otherPrimaryItems = syncDataProvider.GetPrimayItemsSyncedWith(effectiveSecondaryItem.GetCloudPropertyUniqueId())?.Where(x => x != effectivePrimayItem).ToList();

            if (otherPrimaryItems != null && otherPrimaryItems.Any())
            {
                otherPrimaryItems.ForEach(x =>
                {
                    x.ResetSyncItems(true, true);
                });

                syncDataProvider.PopulateSyncItems(otherPrimaryItems);

                otherPrimaryItems.ToList().ForEach(x =>
                {
                    x.RefreshSyncProperties();
                });
            }
        }

        /// <summary>
        /// Applies every item's project changes inside one Revit transaction on the dispatcher.
        /// Each item is applied with startNewTransaction false, so its edits go straight into this
        /// transaction and its own result is ignored. Items without a ProjectPropertySyncBehavior
        /// are skipped, and the return value depends only on whether the commit reaches Committed.
        /// </summary>
        private static bool ApplyPropertyChangesToProject_Multiple(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, IEnumerable<IPropertyItem> primaryPropertyList, PropertySyncOptions options, ISyncDataProvider syncDataProvider, Window ownerWindow)
        {
            // Starts as Pending so the method returns false unless Commit actually runs and
            // succeeds.
            TransactionStatus transactionEndStatus = TransactionStatus.Pending;

            syncDataProvider.Dispatcher.Invoke(() =>
            {
                using (var transaction = new Transaction(syncDataProvider.RevitDocument))
                {
                    // The transaction name comes from the lowest
                    // MainPropertyAndAssociatedPropertyOrdering item's property type.
                    var transactionName = SyncBehaviorBase.GetTransasctionNameFromOptions(options, primaryPropertyList?.OrderBy(x => x.MainPropertyAndAssociatedPropertyOrdering)?.FirstOrDefault()?.PropertyType);

                        transaction.Start(transactionName);

                    foreach (var propertyItem in primaryPropertyList)
                    {
                        // Each item syncs toward its syncable counterpart, falling back to its
                        // same-name counterpart.
                        IPropertyItem effectiveSecondaryItem = propertyItem.CounterpartSyncableItem ?? propertyItem.CounterpartWithSameName;

                        var syncBehavior = propertyItem?.SyncBehavior as ProjectPropertySyncBehavior;

                        if(syncBehavior != null)
                        {
                            syncBehavior.ApplyPropertyChangesToProject(context, effectiveSecondaryItem, options, syncDataProvider, false, ownerWindow, out bool analyticsGathered);
                        }
                    }

                    transactionEndStatus = transaction.Commit();
                }
            });
                
            bool pseudoSuccess = transactionEndStatus == TransactionStatus.Committed;

            return pseudoSuccess;
        }

        /// <summary>
        /// Syncs the settings of the property given by this entity to the underlying Autodesk.Revit.DB.Element or Autodesk.Revit.DB.Category in the project.
        /// </summary>
        private bool ApplyPropertyChangesToProject(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, IPropertyItem syncToCloudPropertyItem, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, Window ownerWindow, out bool analyticsGathered)
        {
            // Defaults to false so callers see no analytics when neither the element path nor the
            // category path runs.
            analyticsGathered = false;
            Utils.SoapCommonUtils.DoEvents(10);

            var takeSecondary = options.TakeSecondary;
            var itemToUpdate = this.MainOrAssociatedPropertyItem;

            // Builds the values to write into the project; the tuple is null when a target exists
            // but the options pick no direction and the sides are not identical.
            var effectiveCPTuple = GetEffectiveCloudPropertyObject(syncToCloudPropertyItem, options);

            bool result = false;

            // Elements are updated through UpdateProjectElement; a non-element item with a
            // category goes through UpdateProjectCategory; with neither, the result stays false.
            var currentElementOrDataObject = itemToUpdate.GetDataObject() as Element;

            if (currentElementOrDataObject != null)
            {
                result = UpdateProjectElement(context, itemToUpdate, currentElementOrDataObject, effectiveCPTuple, options, syncDataProvider, startNewTransaction, true, ownerWindow, out analyticsGathered, options.SkipIfMappingConflict);
            }
            else if (itemToUpdate?.UPI?.Category != null)
            {
                result = UpdateProjectCategory(context, itemToUpdate, effectiveCPTuple.Item1, options, syncDataProvider, startNewTransaction, true, ownerWindow, out analyticsGathered, options.SkipIfMappingConflict);
            }

            if (!result)
            {
                return false;
            }

            // History is taken from the analytics buffer for the document cookie only while the
            // item is still valid after the update.
            if (itemToUpdate.EnsureIsValidItem())
            {
                string soapCookie = Mapping.MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument);

                itemToUpdate.AcquireElementHistoryFromChangesetList(Analytics.AnalyticsBuffer.Instance.GetBufferredChangests(soapCookie, false, false)?.Select(x => (IChangeset)x).ToList());
            }

            // With a target, the primary now holds the effective clone, so later steps and the
            // cookie in UpdateObjectStateForCurrentSituation see the synced values.
            if (syncToCloudPropertyItem != null)
            {
                this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation = effectiveCPTuple.Item1;
            }

            return true;
        }

        /// <summary>
        /// Sends the upload details in one change request tagged with the current workspace and a
        /// caption chosen by property type. A null or empty list returns null without a call, and
        /// types not listed here leave the caption unset.
        /// </summary>
        private static async Task<CloudPropertyChangeResultV2> UploadPropertyToCloudAsync(List<AddOrEditCloudPropertyDetail> addOrEditDetailList, PropertyType? propertyType)
        {
            CloudPropertyChangeResultV2 result = null;

            if (addOrEditDetailList != null && addOrEditDetailList.Any())
            {
                var propertyChangeData = new CloudPropertyChangeDataV2();
                propertyChangeData.WorkspaceGuid = Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo().WorkspaceGuid;

                if (propertyType == PropertyType.FillPattern)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.Guardian_Transaction_FillPatterns;
                }
                else if (propertyType == PropertyType.LineStyle)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.Guardian_Transaction_LineStyles;
                }
                else if (propertyType == PropertyType.LinePattern)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.Guardian_Transaction_LinePattern;
                }
                else if (propertyType == PropertyType.ViewFilter)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.Guardian_Transaction_ViewFilters;
                }
                else if (propertyType == PropertyType.SharedParameter)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.SharedParameters;
                }
                else if (propertyType == PropertyType.ProjectParameter)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.ProjectParameters;
                }
                else if (propertyType == PropertyType.SystemFamily)
                {
                    propertyChangeData.ChangeCaption = Soap.Properties.Resources.Guardian_Transaction_SystemFamilyTypes;
                }

                // Null entries are filtered again so callers can pass lists that still contain
                // them.
                propertyChangeData.AddedOrModifiedCloudProperties = addOrEditDetailList.Where(x => x != null).ToList();
                result = await perform_UploadToCloud(propertyChangeData).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Decides what goes to the cloud. A missing target yields a full new property. Taking the
        /// primary when the sides differ yields an edit limited to the name and content flags. All
        /// other cases return null, meaning no upload. It builds its own fresh clone through
        /// GetEffectiveCloudPropertyObject, separate from the one stored on the item.
        /// </summary>
        private AddOrEditCloudPropertyDetail GetCloudPropertyUploadDetail(IPropertyItem syncToItem, PropertySyncOptions options)
        {
            var takeSecondary = options.TakeSecondary; bool takePrimary = options.TakePrimary;
            IPropertyItem itemToUpdateFrom = this.MainOrAssociatedPropertyItem;
            IPropertyItem itemToUpdate = syncToItem;

            AddOrEditCloudPropertyDetail addOrEditCPDetail = null;
            var effectiveCPTuple = this.GetEffectiveCloudPropertyObject(syncToItem, options);

            if (effectiveCPTuple != null)
            {
                if (itemToUpdate == null)
                {
                    addOrEditCPDetail = new AddOrEditCloudPropertyDetail { ModifyFull = true, CloudProperty = effectiveCPTuple.Item1 };
                }
                else if (takePrimary && !options.ArePrimaryAndToSyncIdentical)
                {
                    addOrEditCPDetail = new AddOrEditCloudPropertyDetail { ModifyName = options.ModifyName, ModifyContent = options.ModifyContent, ModifyFull = false, CloudProperty = effectiveCPTuple.Item1 };
                }
            }

            if (addOrEditCPDetail != null)
            {
                // The one-time-mapping rename flag is copied onto every detail that is produced.
                addOrEditCPDetail.RenameAsOneTimeMapping = options.RenameAsOneTimeMapping;
            }

            return addOrEditCPDetail;
        }

        /// <summary>
        /// Produces the property to write and a sync cookie guid. With a target, a deep clone of
        /// the target's property is adjusted for the chosen direction. Without one, the primary's
        /// own property is cloned. Item2 is only filled when pushing the project side; otherwise it
        /// is null.
        /// </summary>
        private Tuple<CloudProperty, string> GetEffectiveCloudPropertyObject(IPropertyItem syncToItem, PropertySyncOptions options)
        {
            var takeSecondary = options.TakeSecondary;
            bool takePrimary = options.TakePrimary;
            IPropertyItem itemToUpdateFrom = this.MainOrAssociatedPropertyItem;
            IPropertyItem itemToUpdate = syncToItem;

            Tuple<CloudProperty, string> effectiveCPTuple = null;

            if (itemToUpdate != null)
            {
                // Cloning keeps the target's own representation untouched unless a branch below
                // assigns the clone back on purpose.
                CloudProperty updatedCloudPropertyClone = Utils.SoapCommonUtils.DeepClone(itemToUpdate.GuardianPropertyRepresentation);

                // When taking cloud values that carry parameters, each parameter is stamped with
                // the document's DisplayUnitSystem as an int, or null if any link in the chain is
                // missing.
                if (takeSecondary && updatedCloudPropertyClone?.ParameterCollection?.Any() == true)
                {
                    var revitDisplayUnit = (int?)MainOrAssociatedPropertyItem?.Context?.GuardianPropertyManager?.SyncDataProvider?.RevitDocument?.DisplayUnitSystem;
                    SetRevitDisplayUnit(updatedCloudPropertyClone, revitDisplayUnit);
                }

                if (takePrimary && !options.ArePrimaryAndToSyncIdentical)
                {
                    // Pushing the project side stamps the current user, the UTC time and the Revit
                    // version as audit data, and takes the project caption as the name only when a
                    // rename is requested.
                    updatedCloudPropertyClone.PropertyBasicInfo.ModifedBy = itemToUpdate.Context.GuardianContext.LicenseInfo.UserName;
                    updatedCloudPropertyClone.PropertyBasicInfo.ModifiedDateUtc = DateTime.UtcNow;
                    updatedCloudPropertyClone.PropertyBasicInfo.RevitVersion = Soap.Revit.Applications.SoapApplication.LicenseInfo.RevitVersion;

                    if (options.ModifyName)
                    {
                        updatedCloudPropertyClone.PropertyBasicInfo.PropertyName = itemToUpdateFrom.Caption;
                    }

                    // The cookie stays an empty string unless content is modified and the project
                    // item has a counterpart, syncable first.
                    string cloudPropertyGuidSyncCookie = string.Empty;

                    if (options.ModifyContent)
                    {
                        if (itemToUpdateFrom.CounterpartSyncableItem != null)
                        {
                            cloudPropertyGuidSyncCookie = itemToUpdateFrom.CounterpartSyncableItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                        }
                        else if (itemToUpdateFrom.CounterpartWithSameName != null)
                        {
                            cloudPropertyGuidSyncCookie = itemToUpdateFrom.CounterpartWithSameName.GuardianPropertyRepresentation.CloudPropertyGuid;
                        }

                        CloudProperty propertyToCopyFrom = itemToUpdateFrom.GuardianPropertyRepresentation;

                        switch (itemToUpdateFrom.PropertyType)
                        {
                            // Material, subcategory and view template content is not copied here,
                            // so the clone keeps the cloud values for those types.
                            case PropertyType.Material:
                                break;
                            case PropertyType.Subcategory:
                                break;
                            case PropertyType.ViewTemplate:
                                break;
                            case PropertyType.FillPattern:
                                // Fill pattern geometry comes from the project while the unit the
                                // cloud copy had is written back, so the cloud unit is kept.
                                var projectFillPatternDetail = propertyToCopyFrom.FillPatternDetails;
                                string currentUnit = updatedCloudPropertyClone.FillPatternDetails.Unit;

                                updatedCloudPropertyClone.FillPatternDetails = projectFillPatternDetail;
                                updatedCloudPropertyClone.FillPatternDetails.Unit = currentUnit;
                                break;

                            case PropertyType.LineStyle:
                                var projectLineStyleDetail = propertyToCopyFrom.LineStyleDetails;

                                updatedCloudPropertyClone.LineStyleDetails = projectLineStyleDetail;
                                break;

                            // Line patterns follow the same rule: project segments, cloud unit.
                            case PropertyType.LinePattern:
                                var projectLinePatternDetail = propertyToCopyFrom.LinePatternDetails;
                                var currentLinePatternUnit = updatedCloudPropertyClone.LinePatternDetails.Unit;

                                updatedCloudPropertyClone.LinePatternDetails = projectLinePatternDetail;
                                updatedCloudPropertyClone.LinePatternDetails.Unit = currentLinePatternUnit;
                                break;

                            case PropertyType.ViewFilter:
                                var projectViewFilterDetail = propertyToCopyFrom.ViewFilterDetails;

                                updatedCloudPropertyClone.ViewFilterDetails = projectViewFilterDetail;
                                break;

                            case PropertyType.SharedParameter:
                            case PropertyType.ProjectParameter:
                                var projectParameterDetail = propertyToCopyFrom.ParameterDetails;

                                updatedCloudPropertyClone.ParameterDetails = projectParameterDetail;
                                break;

                            // System families take the project's type details and parameter
                            // collection, plus parameters from later Revit versions added for this
                            // document.
                            case PropertyType.SystemFamily:
                                var projectSystemFamilyTypeDetail = propertyToCopyFrom.SystemFamilyTypeDetails;
                                var projectSpecificCollectionOfParameters = propertyToCopyFrom.ParameterCollection;

                                updatedCloudPropertyClone.SystemFamilyTypeDetails = projectSystemFamilyTypeDetail;
                                updatedCloudPropertyClone.ParameterCollection = projectSpecificCollectionOfParameters;
                                AddLaterRevitVersionParameters(updatedCloudPropertyClone, itemToUpdateFrom.DocumentEntityManager);

                                // When an ordinates parameter exists but the dimension-string
                                // parameter's value is not the Ordinate description, ordinate
                                // settings are cleared so they are not uploaded for a non-ordinate
                                // dimension style.
                                var updatedParameterDimensionParameter = updatedCloudPropertyClone.ParameterCollection.FirstOrDefault(x => x.SpecialParameterType == Models.Enums.SpecialParameterType.Ordinates);

                                if (updatedParameterDimensionParameter != null)
                                {
                                    string DimensionStringTypeTemp = updatedCloudPropertyClone.ParameterCollection.FirstOrDefault(x => x.ID == Mapping.ClientModel.Factory.GuardianParameterFactory.DimensionString.Key)?.ValueAsString;

                                    if (!string.Equals(DimensionStringTypeTemp, Models.Enums.DimensionStringType.Ordinate.GetDescription()))
                                    {
                                        updatedParameterDimensionParameter.OrdinateDimensionSettingDetails = null;
                                    }

                                }

                                break;
                        }
                    }

                    effectiveCPTuple = new Tuple<CloudProperty, string>(updatedCloudPropertyClone, cloudPropertyGuidSyncCookie);
                }
                else if (takeSecondary && !options.ArePrimaryAndToSyncIdentical)
                {
                    if (this.MainOrAssociatedPropertyItem.PropertyType == PropertyType.SystemFamily)
                    {
                        Soap.CloudProperties.DynamicParameters.GuardianParameterAdapator.PopulateProjectParametersForSync(updatedCloudPropertyClone.ParameterCollection, this.MainOrAssociatedPropertyItem, itemToUpdate.DocumentEntityManager);
                        itemToUpdate.GuardianPropertyRepresentation = updatedCloudPropertyClone;
                    }

                    effectiveCPTuple = new Tuple<CloudProperty, string>(updatedCloudPropertyClone, null);
                }
                else if(options.ArePrimaryAndToSyncIdentical)
                {
                    if (this.MainOrAssociatedPropertyItem.PropertyType == PropertyType.SystemFamily)
                    {
                        Soap.CloudProperties.DynamicParameters.GuardianParameterAdapator.PopulateProjectParametersForSync(updatedCloudPropertyClone.ParameterCollection, this.MainOrAssociatedPropertyItem, itemToUpdate.DocumentEntityManager);
                        itemToUpdate.GuardianPropertyRepresentation = updatedCloudPropertyClone;
                    }

                    effectiveCPTuple = new Tuple<CloudProperty, string>(updatedCloudPropertyClone, null);
                }
            }
            else
            {
                // Later-version parameters are added to the primary's own property before it is
                // cloned, so the primary is changed as well as the copy.
                AddLaterRevitVersionParameters(this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation, this.MainOrAssociatedPropertyItem.DocumentEntityManager);
                effectiveCPTuple = new Tuple<CloudProperty, string>(Utils.SoapCommonUtils.DeepClone(this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation), null);
            }

            return effectiveCPTuple;
        }

        /// <summary>
        /// Sets the same display unit, possibly null, on every parameter; a property without
        /// parameters is left alone.
        /// </summary>
        private static void SetRevitDisplayUnit(CloudProperty cloudProperty, int? revitDisplayUnit)
        {
            if (cloudProperty?.ParameterCollection == null)
            {
                return;
            }
            foreach (var parameter in cloudProperty.ParameterCollection)
            {
                parameter.RevitDisplayUnit = revitDisplayUnit;
            }
        }

        /// <summary>
        /// Sends the change request under the licensed user name through the helper's V3 change
        /// call.
        /// </summary>
        private static async Task<CloudPropertyChangeResultV2> perform_UploadToCloud(CloudPropertyChangeDataV2 propertyChangeData)
        {
            return await Mapping.MelreNixAppHelper.Instance.ProcessCloudPropertyChangesV3(Revit.Applications.SoapApplication.LicenseInfo?.UserName, propertyChangeData).ConfigureAwait(false);
        }

        /// <summary>
        /// Applies the changes to the In-Project element passed as a parameter.
        /// </summary>
        private bool UpdateProjectElement(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, IPropertyItem propertyItemToUpdate, Element elementToUpdate, Tuple<CloudProperty, string> cloudPropertyTupleToUpdateFrom, PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, bool useMappingProcessing, Window ownerWindow, out bool analyticsGathered, bool skipIfMappingConflict) // lgtm [cs/too-many-parameters]
        {
            // Both results are written inside the dispatcher delegate and read after Invoke
            // returns, which works because Invoke waits for the delegate.
            var transactionSuccessful = false;
            bool mappingProcessingUsed = false;

            syncDataProvider.Dispatcher.Invoke(() =>
            {
                bool takeSecondary = options.TakeSecondary;

                if (elementToUpdate != null)
                {
                    // Name and content are written to the project only when taking the cloud side;
                    // linking is controlled separately by LinkProperties.
                    bool updateName = takeSecondary && options.ModifyName;
                    bool updateContent = takeSecondary && options.ModifyContent;
                    bool syncProperties = options.LinkProperties;

                    // The options are stored on the provider before any update runs.
                    syncDataProvider.SyncOptions = options;

                    string transactionName = SyncBehaviorBase.GetTransasctionNameFromOptions(options, this.MainOrAssociatedPropertyItem.PropertyType);

                    bool newTransaction = startNewTransaction;
                    // Without a new transaction the edit runs inside the caller's transaction, and
                    // success means the element was modified.
                    if (newTransaction)
                    {
                        // Mapping processing is used only for renames; content-only changes use a
                        // plain transaction.
                        if (!updateName)
                        {
                            useMappingProcessing = false;
                        }

                        if (useMappingProcessing)
                        {
                            mappingProcessingUsed = true;
                            transactionSuccessful = SyncBehaviorBase.UpdateProjectProperty_mappingProcessing(context, propertyItemToUpdate, takeSecondary, cloudPropertyTupleToUpdateFrom, options, syncDataProvider, ownerWindow, updateName, updateContent, syncProperties, transactionName, skipIfMappingConflict);
                        }
                        else
                        {
                            using (var transaction = new Transaction(syncDataProvider.RevitDocument))
                            {
                                transaction.Start(transactionName);
                                var wasModified = updateProjectElement_woTransaction(syncDataProvider, elementToUpdate, takeSecondary, cloudPropertyTupleToUpdateFrom, updateName, updateContent, syncProperties);

                                // An unmodified element leaves the transaction uncommitted when it
                                // is disposed, so the result stays false and no empty undo entry
                                // is recorded.
                                if (wasModified)
                                {
                                    var transactionEndStatus = transaction.Commit();
                                    transactionSuccessful = transactionEndStatus == TransactionStatus.Committed;
                                }
                            }
                        }
                    }
                    else
                    {
                        transactionSuccessful = updateProjectElement_woTransaction(syncDataProvider, elementToUpdate, takeSecondary, cloudPropertyTupleToUpdateFrom, updateName, updateContent, syncProperties);
                    }
                }
            });

            // True only when mapping processing ran, since that path already gathered analytics.
            analyticsGathered = mappingProcessingUsed;
            return transactionSuccessful;
        }

        /// <summary>
        /// Creates a line pattern from the cloud property when the document has none with that
        /// name, in its own transaction, and adds it to the primary loader after a successful
        /// commit. If the name already exists nothing is created and true is returned; false comes
        /// only from a failed commit.
        /// </summary>
        public static bool CreateNewLinePattern(ISyncDataProvider syncDataProvider, Tuple<CloudProperty, string> primaryCPTuple, PropertySyncOptions syncOptions)
        {
            bool nameAvailable = true;

            if ((LinePatternElement.GetLinePatternElementByName(syncDataProvider.RevitDocument, primaryCPTuple.Item1?.PropertyBasicInfo.PropertyName)) == null)
            {
                using (Transaction transaction = new Transaction(syncDataProvider.RevitDocument))
                {

                    var transactionName = SyncBehaviorBase.GetTransasctionNameFromOptions(syncOptions, Utils.SoapCommonUtils.GetPropertyTypeOrNull(primaryCPTuple.Item1.PropertyType));
                    transaction.Start(transactionName);

                    var linePatternElement = Soap.CloudProperties.LinePatternHelper.CreateNewLinePattern(syncDataProvider.RevitDocument, primaryCPTuple.Item1);
                    // The new element is filled from the cloud tuple right after creation, inside
                    // the same transaction, with linking taken from the options.
                    Soap.CloudProperties.LinePatternHelper.UpdateLinePatternInProject(syncDataProvider.RevitDocument, linePatternElement as LinePatternElement, primaryCPTuple, false, false, syncOptions.LinkProperties);

                    nameAvailable = transaction.Commit() == TransactionStatus.Committed;

                    if (nameAvailable)
                    {
                        var addedPrimaryItem = syncDataProvider.AddToPrimaryDocLoader(linePatternElement);
                    }
                }
            }

            return nameAvailable;
        }

        /// <summary>
        /// Category counterpart of UpdateProjectElement. It returns false when the item has no
        /// Revit category. Renames in a new transaction go through mapping processing, other
        /// new-transaction updates are committed in a plain transaction, and without a new
        /// transaction the update runs in the caller's transaction and counts as success.
        /// </summary>
        private bool UpdateProjectCategory(Soap.NewDocLoader.Explorer.PropertyExplorerContext propertyExplorerContext, IPropertyItem itemToUpdate, CloudProperty cloudPropertyToUpdateFrom, PropertySyncOptions syncOptions, ISyncDataProvider syncDataProvider, bool startNewTransaction, bool useMappingProcessing, Window ownerWindow, out bool analyticsGathered, bool skipIfMappingConflict) // lgtm [cs/too-many-parameters]
        {
            var transactionSuccessful = false;
            bool mappingProcessingUsed = false;

            syncDataProvider.Dispatcher.Invoke(() =>
            {
                bool takeSecondary = syncOptions.TakeSecondary, takePrimary = syncOptions.TakePrimary;

                Category targetCategory = itemToUpdate.GetRevitCategory(propertyExplorerContext.DocumentEntityManager.DocumentWrapper);

                if (targetCategory != null)
                {
                    // Name and content are saved only when taking the cloud side; the guid link is
                    // saved whenever properties are linked.
                    Soap.Mapping.PropertySaveOptions propertySaveOptions = new Soap.Mapping.PropertySaveOptions { SaveName = takeSecondary && syncOptions.ModifyName, SaveContent = takeSecondary && syncOptions.ModifyContent, SaveGuid = syncOptions.LinkProperties };
                    string transactionName = SyncBehaviorBase.GetTransasctionNameFromOptions(syncOptions, this.MainOrAssociatedPropertyItem.PropertyType);
                    Document doc = syncDataProvider.RevitDocument;

                    bool newTransaction = startNewTransaction;

                    if (newTransaction)
                    {
                        if (!propertySaveOptions.SaveName)
                        {
                            useMappingProcessing = false;
                        }

                        if (useMappingProcessing)
                        {
                            mappingProcessingUsed = true;
                            transactionSuccessful = SyncBehaviorBase.UpdateProjectCategory(propertyExplorerContext, itemToUpdate, cloudPropertyToUpdateFrom, syncOptions, doc, ownerWindow, propertySaveOptions, transactionName, skipIfMappingConflict);
                        }
                        else
                        {
                            using (Transaction transaction = new Transaction(syncDataProvider.RevitDocument))
                            {
                                transaction.Start(transactionName);

                                SyncBehaviorBase.UpdateProjectCategory(doc, targetCategory, cloudPropertyToUpdateFrom, propertySaveOptions);
                                
                                // Unlike the element path, the category transaction commits
                                // without checking for a change, and success follows the commit
                                // status.
                                TransactionStatus transactionEndStatus = transaction.Commit();

                                transactionSuccessful = transactionEndStatus == TransactionStatus.Committed;
                            }
                        }
                    }
                    else
                    {
                        SyncBehaviorBase.UpdateProjectCategory(doc, targetCategory, cloudPropertyToUpdateFrom, propertySaveOptions);
                        transactionSuccessful = true;
                    }
                }
            });

            analyticsGathered = mappingProcessingUsed;
            return transactionSuccessful;
        }

        /// <summary>
        /// Clears every sync field on the main-or-associated item. resetSyncCounterpart is
        /// forwarded to Set_IsInSync, and resetWithoutSyncCounterpart decides whether the same-name
        /// counterpart is dropped. Both default to true.
        /// </summary>
        public override void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true)
        {
            this.MainOrAssociatedPropertyItem.Set_IsInSync(null, false, false, false, resetSyncCounterpart);
            this.MainOrAssociatedPropertyItem.SyncCookieGuid = null;
            this.MainOrAssociatedPropertyItem.DuplicateCounterpartItems = null;

            if (resetWithoutSyncCounterpart)
            {
                this.MainOrAssociatedPropertyItem.CounterpartWithSameName = null;
            }

            this.MainOrAssociatedPropertyItem.IsCounterpartWithSameNameAlsoIdentical = false;
            this.MainOrAssociatedPropertyItem.SyncAttemptInProcess = false;
            this.MainOrAssociatedPropertyItem.SyncValidationFailed = false;
            this.MainOrAssociatedPropertyItem.SyncValidationMessage = null;
            this.MainOrAssociatedPropertyItem.IsSyncablePopulated = false;
        }
    }
}
