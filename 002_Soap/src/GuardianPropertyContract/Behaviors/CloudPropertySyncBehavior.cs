/*
 * Synchronizes one property item, such as a fill or line pattern, line style, view filter,
 * parameter or system family type, between its cloud representation and a Revit document.
 * SyncProperty_woLinking takes snapshots of the representations and writes the chosen side into
 * the document through ApplyPropertyChangesToProject inside a transaction group. It may then
 * rename or upload the cloud copy, and it rebuilds cookies, counterpart links and previews through
 * UpdateObjectState. The AssociatedPropertyItem member is set for the span of one sync and cleared
 * at its end, so overlapping syncs on one instance would share it. The static upload helpers wrap
 * add-or-edit details in a change payload for the current workspace.
 */
using Soap.CloudProperties.DynamicParameters;
using Soap.CloudProperties.Models;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.LoadIntersepter;
using Soap.MessageDialogs;
using Soap.Mapping;
using Soap.Models;
using Soap.Models.Enums;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Mapping.ClientModel.Factory;
using Soap.CloudProperties;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Holds the sync logic for one cloud-backed item, reached through PropertyItem and the base
    /// class's MainOrAssociatedPropertyItem. The static members serve batch syncs and uploads that
    /// have no single owning instance. Many instance methods read MainOrAssociatedPropertyItem
    /// rather than a parameter, so they follow AssociatedPropertyItem while SyncProperty_woLinking
    /// has it set, as that method's note explains.
    /// </summary>
    public class CloudPropertySyncBehavior : SyncBehaviorBase
    {
        public CloudPropertySyncBehavior(IPropertyItem propertyItem)
            : base(propertyItem)
        {
            PropertyItem = propertyItem;
        }

        /// <summary>
        /// Breaks the link between this item and its counterpart in the document. Dispatcher.Invoke
        /// runs the body synchronously on the provider's dispatcher thread, so the caller returns
        /// only after the storage entry is cleared and the sync state is rebuilt. When the
        /// counterpart or its UPI is missing, the body does nothing.
        /// </summary>
        public override void RemoveSyncLink(ISyncDataProvider syncDataProvider)
        {
            syncDataProvider.Dispatcher.Invoke(() =>
                {
                    if (PropertyItem?.CounterpartSyncableItem?.UPI != null)
                    {
                        string workSpaceId = RevitSessionLocal.Instance.FetchWorkspaceInfo().WorkspaceGuid;

                        // remove the "CloudGuid" entry from element extensible storage.
                        var elem = PropertyItem?.CounterpartSyncableItem?.GetDataObject() as Autodesk.Revit.DB.Element;
                        // When the counterpart's data object is not an Element, as with items held
                        // as a Revit category, the storage host is taken to be the document
                        // element whose id equals that category's id. The category is resolved
                        // through the counterpart's own document wrapper.
                        if (elem == null)
                        {
                            Autodesk.Revit.DB.Category category = PropertyItem.CounterpartSyncableItem.GetRevitCategory(((IPropertyBaseItem)PropertyItem.CounterpartSyncableItem).DocumentEntityManager.DocumentWrapper);
                            elem = syncDataProvider.RevitDocument.GetElement(category.Id);
                        }
                        bool eraseStatus = RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage(syncDataProvider.RevitDocument, elem, workSpaceId);
                        // State is rebuilt only when the helper reports that it erased the entry;
                        // otherwise the item keeps its current sync state. The counterpart's
                        // cookie is cleared first because cookies arrange items in match groups,
                        // so the following reset and repopulation are not steered by the removed
                        // link. RefreshSyncProperties runs last, after the state has been rebuilt.
                        if (eraseStatus)
                        {
                            // Resync the items
                            PropertyItem.CounterpartSyncableItem.SyncCookieGuid = null;
                            PropertyItem.ResetSyncItems();
                            syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { PropertyItem }, true);
                            PropertyItem.RefreshSyncProperties();
                        }
                    }
                });
        }

        /// <summary>
        /// Applies the changes of several primary properties to the project within a single transaction
        /// </summary>
        public static async Task SyncMultipleProperty_woLinking(PropertyExplorerContext context, List<IPropertyItem> primaryPropertyList,
                                                      PropertySyncOptions options, ISyncDataProvider syncDataProvider, bool startNewTransaction, Window ownerWindow)
        {
            // Decides commit or rollback in the finally block. It becomes true after the first
            // item that applies cleanly without needing an upload and is never reset. So when a
            // later item stops the loop, the changes of the earlier items are still committed; if
            // no item succeeds, everything is rolled back.
            bool transactionSuccessful = false;
            // One Revit Transaction spans the whole batch. Each apply call below passes false for
            // startNewTransaction, so the writes for each item run directly inside this
            // transaction and open none of their own.
            using (var transactionGroup = new Autodesk.Revit.DB.Transaction(syncDataProvider.RevitDocument))
            {
                // The transaction name comes from the item with the lowest
                // MainPropertyAndAssociatedPropertyOrdering, while the loop below walks the items
                // from highest to lowest ordering. For example, with values 2, 0 and 1, the
                // transaction is named after the item with 0, and the items run in the order 2,
                // then 1, then 0.
                string transactionName = GetTransasctionNameFromOptions(options, primaryPropertyList?.OrderBy(x => x.MainPropertyAndAssociatedPropertyOrdering).FirstOrDefault()?.PropertyType);
                transactionGroup.Start(transactionName);
                try
                {
                    Autodesk.Revit.DB.ElementId elementId = null;
                    bool savedSuccessfully = false;
                    foreach (IPropertyItem itemPrimary in primaryPropertyList.OrderByDescending(x => x.MainPropertyAndAssociatedPropertyOrdering))
                    {
                        CloudPropertySyncBehavior primaryItemBehavior = (itemPrimary?.SyncBehavior as CloudPropertySyncBehavior);
                        // The target is the linked counterpart when one exists and otherwise the
                        // same-name counterpart. It may be null, in which case
                        // GetCloudPropertyUploadDetail yields null.
                        IPropertyItem secondary = itemPrimary.CounterpartSyncableItem ?? itemPrimary.CounterpartWithSameName;
                        // When the item's behavior is not a CloudPropertySyncBehavior, both calls
                        // are skipped by the null-conditional operator. The result is then null,
                        // GetValueOrDefault gives false, and the loop stops at that item.
                        var result = primaryItemBehavior?.ApplyPropertyChangesToProject(itemPrimary, secondary, options, syncDataProvider, false, out elementId, ownerWindow, out savedSuccessfully);
                        // A non-null detail appears only when the options take the secondary side
                        // and the two items are not identical, that is, when the cloud copy would
                        // have to change. This batch path uploads nothing and stops at such an
                        // item. Building the detail also writes the effective property onto the
                        // target when TakePrimary is set as well.
                        AddOrEditCloudPropertyDetail addEditDetail = primaryItemBehavior?.GetCloudPropertyUploadDetail(secondary, options);
                        if (!result.GetValueOrDefault() || addEditDetail != null)
                        {
                            break;
                        }

                        transactionSuccessful = true;

                        if (transactionSuccessful)
                        {
                            // The previous-cookie argument is null, so
                            // RefreshPrimaryItemSyncedToSelectedSecondary does nothing for batch
                            // items. The other refresh steps still run once for each successful
                            // item, inside the open transaction.
                            primaryItemBehavior?.UpdateObjectState(itemPrimary, secondary, options, syncDataProvider, startNewTransaction, elementId, null);
                        }
                    }
                    // Returning here still runs the finally block, so the commit or rollback below
                    // happens on this path, just as it does when an exception propagates.
                    return;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // An exception raised after some item succeeded finds the flag already true,
                    // so that item's changes are committed before the exception leaves the method.
                    if (transactionSuccessful)
                    {
                        transactionGroup.Commit();
                    }
                    else
                    {
                        transactionGroup.RollBack();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the associated property whose primary is the element that syncToItem refers to,
        /// but only when that element differs from this item's current counterpart. For example,
        /// with a counterpart of element id 101 and a target of id 205, it returns the first
        /// associated property for which CheckAssociatedPrimaryPropertyItem(205) is true. With both
        /// at 101, or with a null or empty list, it returns null.
        /// </summary>
        private IPropertyItem GetPrimaryPropertyForAssociatedProperty(List<IPropertyItem> associatedProperties, IPropertyItem syncToItem)
        {
            IPropertyItem result = null;
            var syncToProjectPropertyItem = PropertyItem.CounterpartSyncableItem != null
                    ? PropertyItem.CounterpartSyncableItem
                    : PropertyItem.CounterpartWithSameName;

            if (syncToProjectPropertyItem != null && syncToItem != null
                && syncToProjectPropertyItem.UPI.ElementIdWrapper.ElementIdInt != syncToItem.UPI.ElementIdWrapper.ElementIdInt)
            {
                if (associatedProperties != null && associatedProperties.Any() && syncToItem != null)
                {
                    result = associatedProperties.FirstOrDefault(x => ((CloudEntity)x).CheckAssociatedPrimaryPropertyItem(syncToItem.UPI.ElementIdWrapper.ElementIdInt));
                }
            }

            return result;
        }

        /// <summary>
        /// Syncs this item to one target inside a TransactionGroup. It takes snapshots of the
        /// affected representations and writes the chosen side into the document. It can then
        /// rename or upload the cloud copy and follow a replacement item named by the cloud, before
        /// refreshing sync state. On failure it restores the snapshots and rolls the group back.
        /// primaryItemReplacedCallback is told when a replacement item takes over.
        /// </summary>
        public override async Task SyncProperty_woLinking(PropertyExplorerContext Context, IPropertyItem syncToItem, PropertySyncOptions options,
                                                    ISyncDataProvider syncDataProvider, bool startNewTransaction,
                                                    Window ownerWindow, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback,
                                                    List<IPropertyItem> associatedPropertyItems = null)
        {
            bool transactionSuccessful = false;
            // The TransactionGroup collects the transactions that the apply calls open when
            // startNewTransaction is true. Assimilate at the end merges them into one undo step,
            // and RollBack undoes all of them.
            using (var transactionGroup = new Autodesk.Revit.DB.TransactionGroup(syncDataProvider.RevitDocument))
            {
                // if the property is associated to another property (Say for eg: LineStyle -> LinePattern, then sync etc should happen the property to while it is associated.)
                transactionSuccessful = false;

                IPropertyItem primaryItem = syncToItem;
                // This lookup runs before the snapshots. Once AssociatedPropertyItem is switched
                // below, the representations that are cloned, and later restored, are those of the
                // new primary.
                IPropertyItem primaryPropertyItemForTheAssociatedProperty =
                       GetPrimaryPropertyForAssociatedProperty(associatedPropertyItems, primaryItem);

                // When an association property has more than 1 primary property, 
                // it needs to be synced to the new primary item that is provided in the input argument. 
                // so we need to assign the new item to the member variable. 
                // If this is not done, then syncing happens to the old primary item only.
                if (primaryPropertyItemForTheAssociatedProperty != null)
                {
                    AssociatedPropertyItem = primaryPropertyItemForTheAssociatedProperty;
                }

                // Deep clones taken before any change, because later steps edit representations in
                // place; for example, ProcessChangeResultsForSuccessOrFailure overwrites the
                // details, parameters and name of the main representation. On failure these clones
                // are written back before the group rolls back, so the in-memory items match the
                // restored document.
                CloudProperty cpPrimaryoriginalToAddinRecord = null;
                CloudProperty cpPrimarySecondaryoriginalToAddinRecord = null;
                CloudProperty cpPrimaryWithSameNameoriginalToAddinRecord = null;
                CloudProperty originalCpSecondary = null;

                // The two counterpart snapshots are taken only when the main item has a
                // representation. The restore below is gated the same way, so a counterpart
                // snapshot is never written back without the main one.
                if (MainOrAssociatedPropertyItem.GuardianPropertyRepresentation != null)
                {
                    cpPrimaryoriginalToAddinRecord = SoapCommonUtils.DeepClone(MainOrAssociatedPropertyItem.GuardianPropertyRepresentation);
                    if (MainOrAssociatedPropertyItem.CounterpartSyncableItem != null)
                    {
                        cpPrimarySecondaryoriginalToAddinRecord = SoapCommonUtils.DeepClone(MainOrAssociatedPropertyItem.CounterpartSyncableItem.GuardianPropertyRepresentation);
                    }

                    if (MainOrAssociatedPropertyItem.CounterpartWithSameName != null)
                    {
                        cpPrimaryWithSameNameoriginalToAddinRecord = SoapCommonUtils.DeepClone(MainOrAssociatedPropertyItem.CounterpartWithSameName.GuardianPropertyRepresentation);
                    }
                }
                // The target's snapshot is independent of the main item's. It covers the cases
                // where GetEffectiveCloudPropertyObject or the replacement step below reassigns
                // syncToItem's representation.
                if (syncToItem?.GuardianPropertyRepresentation != null)
                {
                    originalCpSecondary = SoapCommonUtils.DeepClone(syncToItem.GuardianPropertyRepresentation);
                }

                string transactionName = GetTransasctionNameFromOptions(options, MainOrAssociatedPropertyItem.PropertyType);
                transactionGroup.Start(transactionName);

                try
                {
                    // A false result skips every later step and leaves transactionSuccessful
                    // false, which sends the method to the restore-and-rollback branch. The last
                    // out value records whether rename mapping ran. elementId is the element that
                    // was written or created, or null.
                    if (ApplyPropertyChangesToProject(MainOrAssociatedPropertyItem, syncToItem, options, syncDataProvider, startNewTransaction,
                                                      out Autodesk.Revit.DB.ElementId elementId, ownerWindow, out var mappingProcessingUsed))
                    {
                        transactionSuccessful = true;
                        // Starts as the item that was applied. If the cloud names a replacement,
                        // it is reassigned to that item, and UpdateObjectState then refreshes the
                        // replacement instead.
                        IPropertyItem cpToBeUpdated = MainOrAssociatedPropertyItem;

                        // Non-null only when the options take the secondary side and the two items
                        // differ, meaning the project side must be pushed to the cloud. In every
                        // other case the block below is skipped, and the sync finishes with the
                        // document change alone.
                        AddOrEditCloudPropertyDetail addOrEditDetail = GetCloudPropertyUploadDetail(syncToItem, options);
                        if (addOrEditDetail != null)
                        {
                            CloudPropertyChangeResultV2 result = null;
                            string replacedWithItemName = null;

                            // A name change goes through the base class's rename mapping, which
                            // reports success itself and may hand back a replacement item name
                            // while leaving result null. Any other change is uploaded directly,
                            // and result then holds the service's answer.
                            if (addOrEditDetail.ModifyName ?? false)
                            {
                                transactionSuccessful = UpdateCloudProperty_mappingProcessing(Context, MainOrAssociatedPropertyItem, cpToBeUpdated, addOrEditDetail,
                                                                                              out replacedWithItemName, ownerWindow, options, false, transactionName);
                            }
                            else
                            {
                                MainOrAssociatedPropertyItem.SyncAttemptInProcess = true;
                                // ConfigureAwait(false) lets the rest of this method continue on a
                                // thread-pool thread rather than in the caller's context.
                                result = await UploadPropertyToCloudAsync(cpToBeUpdated, addOrEditDetail, ownerWindow).ConfigureAwait(false);

                                if (result?.CloudPropertyChangesetsSuccesskBackingField?.Any() ?? false)
                                {
                                    // As we won't be listening for ProjectChanged event, we need to invoke the below explicitly.
                                    (cpToBeUpdated as CloudEntity)?.UpdateLastModifiedDateAndByFromChangesets(result.CloudPropertyChangesetsSuccesskBackingField.Select(x => (IChangeset)x).ToList());
                                }
                            }

                            #region Sync in Project file for Primary Property after sync validation failure
                            // ProcessChangeResultsForSuccessOrFailure runs only when no
                            // replacement name exists yet. After the rename mapping, result is
                            // null and counts as success there, so the uploaded detail's values
                            // are copied onto the main representation. After a direct upload, a
                            // failure entry for this property makes it return false and supply the
                            // replacement name.
                            if (transactionSuccessful)
                            {
                                MainOrAssociatedPropertyItem.SyncAttemptInProcess = true;
                                if (string.IsNullOrEmpty(replacedWithItemName))
                                {
                                    transactionSuccessful = ProcessChangeResultsForSuccessOrFailure(options, syncDataProvider, result,
                                                                                                    addOrEditDetail, out replacedWithItemName);
                                }
                            }
                            #endregion Sync in Project file for Primary Property after sync validation failure

                            // Runs whenever a replacement name came back, either from the rename
                            // mapping or from a rejected upload, and transactionSuccessful keeps
                            // the value those steps gave it. The invalid destination item and, for
                            // cloud-to-project providers, the rejected property's GUID entry in
                            // the cloud document bag are removed first.
                            if (!string.IsNullOrEmpty(replacedWithItemName))
                            {
                                // Remove invalid item before replacements
                                syncDataProvider.RemoveInvalidDestinationItem(null);

                                (syncDataProvider as CloudToProjectSyncDataProvider)?.CloudDEM.RemoveFromBag(new List<ElementIdWrapper> { new ElementIdWrapper(addOrEditDetail.CloudProperty.CloudPropertyGuid) });

                                // The replacement is matched by exact, case-sensitive name among
                                // the provider's primary items. The callback fires even when no
                                // match is found, and then receives null as the new item. The copy
                                // and re-apply below run only for a match.
                                IPropertyItem primaryPropertyOfAssociatedItem = cpToBeUpdated = syncDataProvider.PrimaryPropertyListRef.FirstOrDefault(x => string.Equals(x.Name, replacedWithItemName));
                                primaryItemReplacedCallback?.Invoke(MainOrAssociatedPropertyItem, cpToBeUpdated);

                                if (primaryPropertyOfAssociatedItem != null)
                                {
                                    // Update cloud property object, to make it sync to the new replaced primary item
                                    CloudProperty modifiedCp = MainOrAssociatedPropertyItem.GuardianPropertyRepresentation;
                                    // Copies the edited type-specific details from the main
                                    // representation onto the replacement, so the replacement
                                    // carries the changes that were made. Material, Subcategory
                                    // and ViewTemplate copy nothing, and the parameter collection
                                    // is not carried over here.
                                    switch (primaryPropertyOfAssociatedItem.PropertyType)
                                    {
                                        case PropertyType.Material:
                                        case PropertyType.Subcategory:
                                        case PropertyType.ViewTemplate:
                                            break;
                                        case PropertyType.FillPattern:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.FillPatternDetails =
                                                modifiedCp.FillPatternDetails;
                                            break;
                                        case PropertyType.LinePattern:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.LinePatternDetails =
                                                modifiedCp.LinePatternDetails;
                                            break;
                                        case PropertyType.LineStyle:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.LineStyleDetails =
                                                modifiedCp.LineStyleDetails;
                                            break;
                                        case PropertyType.ViewFilter:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.ViewFilterDetails =
                                                modifiedCp.ViewFilterDetails;
                                            break;
                                        case PropertyType.SharedParameter:
                                        case PropertyType.ProjectParameter:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.ParameterDetails =
                                                modifiedCp.ParameterDetails;
                                            break;
                                        case PropertyType.SystemFamily:
                                            primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation.SystemFamilyTypeDetails =
                                                modifiedCp.SystemFamilyTypeDetails;
                                            break;
                                        default:
                                            break;
                                    }

                                    // The target takes the replacement's representation, and the
                                    // replacement is applied to the document with the same
                                    // options. That call's result is not checked, and it
                                    // overwrites elementId and mappingProcessingUsed with its own
                                    // values.
                                    syncToItem.GuardianPropertyRepresentation = primaryPropertyOfAssociatedItem.GuardianPropertyRepresentation;

                                    ApplyPropertyChangesToProject(primaryPropertyOfAssociatedItem, syncToItem, options, syncDataProvider,
                                                                  startNewTransaction, out elementId, ownerWindow, out mappingProcessingUsed);
                                }
                            }
                        }

                        #region Sync and Update processing
                        if (transactionSuccessful)
                        {
                            // Captured before UpdateObjectState resets sync data, so that other
                            // primary items still synced with the target's old cookie can be found
                            // and re-synced.
                            string prevSyncToItemsCookieValue = syncToItem?.SyncCookieGuid;
                            UpdateObjectState(cpToBeUpdated, syncToItem, options, syncDataProvider, startNewTransaction, elementId, prevSyncToItemsCookieValue);
                        }

                        cpToBeUpdated = null;
                        addOrEditDetail = null;
                        #endregion Sync and Update processing
                    }

                    // Runs after both success and failure, clearing invalid entities from the
                    // destination document loader of a cloud-to-project provider.
                    if (syncDataProvider is CloudToProjectSyncDataProvider provider)
                        provider.RemoveInvalidEntitiesInDestDocLoader();

                    elementId = null;
                }
                catch
                {
                    throw;
                }

                // On success, Assimilate merges the group's transactions into one undo step.
                // Otherwise the in-memory representations are restored from the snapshots before
                // RollBack undoes the document changes.
                if (transactionSuccessful)
                {
                    transactionGroup.Assimilate();
                }
                else
                {
                    if (cpPrimaryoriginalToAddinRecord != null)
                    {
                        MainOrAssociatedPropertyItem.GuardianPropertyRepresentation = cpPrimaryoriginalToAddinRecord;
                        if (cpPrimarySecondaryoriginalToAddinRecord != null)
                            MainOrAssociatedPropertyItem.CounterpartSyncableItem.GuardianPropertyRepresentation = cpPrimarySecondaryoriginalToAddinRecord;
                        if (cpPrimaryWithSameNameoriginalToAddinRecord != null)
                            MainOrAssociatedPropertyItem.CounterpartWithSameName.GuardianPropertyRepresentation = cpPrimaryWithSameNameoriginalToAddinRecord;
                    }

                    if (originalCpSecondary != null)
                        syncToItem.GuardianPropertyRepresentation = originalCpSecondary;

                    transactionGroup.RollBack();
                }

                //get rid of reference to the associated property.
                if (AssociatedPropertyItem != null)
                {
                    // Clearing the association here means the next sync through this behavior does
                    // not inherit this call's associated primary.
                    AssociatedPropertyItem = null;
                }

                primaryItem = null;
                cpPrimaryoriginalToAddinRecord = null;
                cpPrimarySecondaryoriginalToAddinRecord = null;
                cpPrimaryWithSameNameoriginalToAddinRecord = null;
                originalCpSecondary = null;
            }
        }

        /// <summary>
        /// Updates the data model (Name, Content etc) of the primary item after successful sync. 
        /// </summary>
        /// <param name="effectivePrimaryItem"></param>
        /// <param name="syncToItem"></param>
        /// <param name="options"></param>
        /// <param name="syncDataProvider"></param>
        /// <param name="startNewTransaction"></param>
        /// <param name="editedElementId"></param>
        /// <param name="prevSyncToItemsCookieValue"></param>
        private void UpdateObjectState(IPropertyItem effectivePrimaryItem, IPropertyItem syncToItem, PropertySyncOptions options,
                                       ISyncDataProvider syncDataProvider, bool startNewTransaction, Autodesk.Revit.DB.ElementId editedElementId,
                                       string prevSyncToItemsCookieValue)
        {
            // Picks the secondary item to refresh. It stays syncToItem unless the options take the
            // primary side and syncToItem is no longer valid. In that case the first choice is a
            // valid destination item of the same type with the primary's name, compared without
            // case, and of similar type and kind; the next is an element matched in the document.
            // The chosen item, if any, receives syncToItem's representation.
            IPropertyItem effectiveSecondaryItem = syncToItem;
            if (syncToItem != null && options.TakePrimary)
            {
                // A target that is not a RevitEntity makes this comparison false, so it always
                // goes to the search branch, even when it is valid.
                if ((effectiveSecondaryItem as RevitEntity)?.EnsureIsValidItem() == true)
                {
                    effectiveSecondaryItem = syncToItem;
                }
                else
                {
                    effectiveSecondaryItem = syncDataProvider.GetAllDestinationItems(effectivePrimaryItem.PropertyType.Value)
                            .FirstOrDefault(x =>
                            {
                                if (x.EnsureIsValidItem())
                                {
                                    return (string.Equals(x.Name, effectivePrimaryItem.GuardianPropertyRepresentation?.PropertyBasicInfo.PropertyName, StringComparison.OrdinalIgnoreCase)
                                            && (effectivePrimaryItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false));
                                }

                                return false;
                            });

                    if (effectiveSecondaryItem == null)
                    {
                        var wrappedDocument = new RevitDocumentWrapper(syncDataProvider.RevitDocument);
                        // The document lookup uses the primary's property identity. The second
                        // call, with its fourth flag set to true, runs only when the first call
                        // finds nothing.
                        var customId = syncToItem.GetMatchingElementFromDocument(wrappedDocument,
                                                    effectivePrimaryItem.GetPropertyIdentityForEntity()?.AsPropertyIdentifier(),
                                                    true, false, out _, null, false);

                        if (customId == null)
                            customId = syncToItem.GetMatchingElementFromDocument(wrappedDocument,
                                                effectivePrimaryItem.GetPropertyIdentityForEntity()?.AsPropertyIdentifier(),
                                                true, true, out _, null, false);

                        if (customId != null)
                        {
                            //Should always add to secondary doc loader not primary doc loader
                            effectiveSecondaryItem = syncDataProvider.AddToSecondaryDocUponSuccess(customId as Autodesk.Revit.DB.Element);

                            var image = effectiveSecondaryItem.PreviewImage; // This will be required to populate the image.
                        }
                    }

                    if (effectiveSecondaryItem != null)
                        effectiveSecondaryItem.GuardianPropertyRepresentation = syncToItem.GuardianPropertyRepresentation;
                }
            }

            // When the options do not take the primary side, syncToItem is passed through
            // unchanged, even if it is null.
            UpdateObjectStateForCurrentSituation(effectivePrimaryItem, effectiveSecondaryItem, options, syncDataProvider, startNewTransaction, editedElementId, prevSyncToItemsCookieValue);
        }

        /// <summary>
        /// Based on the current situation, the data model is updated (Name, Content etc)
        /// </summary>
        /// <param name="effectivePrimayItem"></param>
        /// <param name="effectiveSecondaryItem"></param>
        /// <param name="options"></param>
        /// <param name="syncDataProvider"></param>
        /// <param name="startNewTransaction"></param>
        /// <param name="editedElementId"></param>
        /// <param name="prevSyncToItemsCookieValue"></param>
        private static void UpdateObjectStateForCurrentSituation(IPropertyItem effectivePrimayItem,
                                                          IPropertyItem effectiveSecondaryItem, PropertySyncOptions options,
                                                          ISyncDataProvider syncDataProvider, bool startNewTransaction,
                                                          Autodesk.Revit.DB.ElementId editedElementId, string prevSyncToItemsCookieValue)
        {
            var takePrimary = options.TakePrimary;
            var takeSecondary = options.TakeSecondary;

            // effectivCP is the source representation for the counterpart update below. It is the
            // secondary's when the options take the secondary side and a secondary exists, and the
            // primary's otherwise; for example, TakeSecondary with a null secondary falls back to
            // the primary's.
            CloudProperty effectivCP = takeSecondary && effectiveSecondaryItem != null ?
                                        effectiveSecondaryItem.GuardianPropertyRepresentation : effectivePrimayItem.GuardianPropertyRepresentation;
            var saveName = options.ModifyName;
            var saveContent = options.ModifyContent;

            // The revit version only knows about the portion of the parameters that are not undependable from the ouside items
            // That being said, any parameters on a Guardian Item WILL already be the source of truth
            // So we want to use the original guardian collection as the undependable items added on from above
            if (editedElementId != null)
            {
                // Runs only when the apply step produced an element id. The edited element, or the
                // category with that id, is registered with the secondary document loader. The
                // primary's counterpart data is then refreshed from the destination item of
                // similar type and kind whose name is exactly the primary's. Only system families,
                // line and fill patterns, view filters and shared parameters are searched, so for
                // other types the adapter receives null.
                var editedElement = Utils.RevitUtils.GetElementOrCategory(syncDataProvider.RevitDocument, editedElementId);
                if (editedElement != null)
                {
                    syncDataProvider.AddToSecondaryDocUponSuccess(editedElement);
                    var allDestinationItems =
                                        syncDataProvider.CounterpartDEM.SystemFamilies_All
                                        .Union(syncDataProvider.CounterpartDEM.LinePatterns_All)
                                        .Union(syncDataProvider.CounterpartDEM.FillPatterns_All)
                                        .Union(syncDataProvider.CounterpartDEM.ViewFilter_All)
                                        .Union(syncDataProvider.CounterpartDEM.SharedParameter_All);

                    var destItemForPrimary =
                        allDestinationItems?.Where(x => x.IsPropertyItemOfSimilarPropertyTypeAndKind(effectivePrimayItem)
                                                    && string.Equals(x?.UniversalPropertyInfo.Name, effectivePrimayItem.Name))?.FirstOrDefault();

                    GuardianParameterAdapator.EnsureAndUpdateCounterPart(destItemForPrimary?.GuardianPropertyRepresentation,
                                                                         effectivePrimayItem);
                }
            }

            // With none of the three conditions set, only the primary's reset and repopulation in
            // the else branch run. Otherwise sync data is rebuilt for the primary, its secondary
            // and any primaries whose links became invalid.
            if (takeSecondary || takePrimary || options.ArePrimaryAndToSyncIdentical)
            {
                // Clear the sync data
                effectivePrimayItem?.ResetSyncItems();
                if (options.LinkProperties && takePrimary && effectiveSecondaryItem != null)
                {
                    // In this case some one took primary and changed it's name, so the name need not be the same.
                    // However, as we use the cookie guid to arrange items in the match groups, we need to clear the cookie from the secondary item

                    effectiveSecondaryItem.SyncCookieGuid = null;
                }

                // Both refreshes need a secondary. The primaries that shared the target's previous
                // cookie are re-synced first. Then other destination items still carrying this
                // primary's cloud id have their cookies replaced.
                if (effectiveSecondaryItem != null)
                {
                    RefreshPrimaryItemSyncedToSelectedSecondary(effectivePrimayItem, effectiveSecondaryItem, syncDataProvider, prevSyncToItemsCookieValue);
                    RefreshOtherSecondaryLinkedToPrimary(effectivePrimayItem, effectiveSecondaryItem, syncDataProvider);
                }

                // First population after the reset, ahead of the name and content handling that
                // reads the counterparts. A final reset and population run again at the end of
                // this branch.
                syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { effectivePrimayItem }, true);

                //If nothing is changed, but just initial sync, then we don't need to do anything like save the guardian parameter etc.
                if (saveName || saveContent)
                {
                    CloudProperty cpLocalToEntity = null;

                    DocumentEntityManagerBase localDocument = null;

                    // Taking the primary side writes effectivCP to the document's counterpart.
                    // With linked properties, the linked counterpart gets a deep clone. Otherwise
                    // the same-name counterpart keeps its representation, and only its system
                    // family associated parameters and its preview are refreshed.
                    if (takePrimary)
                    {
                        if (options.LinkProperties)
                        {
                            effectivePrimayItem.CounterpartSyncableItem.GuardianPropertyRepresentation = SoapCommonUtils.DeepClone(effectivCP);

                            if (effectivePrimayItem.PropertyType == PropertyType.SystemFamily)
                                SystemFamilyOperations.UpdateNonSyncableAssociatedPropertyParameters(effectivCP, effectivePrimayItem.CounterpartSyncableItem, syncDataProvider.CounterpartDEM);

                            RefreshPreviewImageForSecondaryItem(syncDataProvider, effectivePrimayItem.CounterpartSyncableItem, effectivCP);

                            effectivePrimayItem.RefreshProperty(nameof(effectivePrimayItem.CounterpartSyncableItem));
                            cpLocalToEntity = effectivePrimayItem.CounterpartSyncableItem.GuardianPropertyRepresentation;
                        }
                        else
                        {
                            if (effectivePrimayItem.PropertyType == PropertyType.SystemFamily)
                                SystemFamilyOperations.UpdateNonSyncableAssociatedPropertyParameters(effectivCP, effectivePrimayItem.CounterpartWithSameName, syncDataProvider.CounterpartDEM);

                            RefreshPreviewImageForSecondaryItem(syncDataProvider, effectivePrimayItem.CounterpartWithSameName, effectivCP);

                            effectivePrimayItem.RefreshProperty(nameof(effectivePrimayItem.CounterpartWithSameName));
                            cpLocalToEntity = effectivePrimayItem.CounterpartWithSameName.GuardianPropertyRepresentation;
                        }

                        Utils.SoapCommonUtils.DoEvents(10);
                    }
                    else if (takeSecondary)
                    {
                        // reset the preview in secondary doc if property kind and guid matched to the primary item 
                        effectivePrimayItem.GetCloudProperty().PropertyBasicInfo.PreviewImageUrl = null;
                        effectivePrimayItem.ResetPreviewImages();
                        var image = effectivePrimayItem.PreviewImage; // This will be required to populate the image.

                        // When the secondary side is taken, cpLocalToEntity is the primary's own
                        // representation. localDocument is the cloud document manager only for a
                        // cloud-to-project provider and null otherwise.
                        cpLocalToEntity = effectivePrimayItem.GuardianPropertyRepresentation;
                        localDocument = (syncDataProvider as CloudToProjectSyncDataProvider)?.CloudDEM;
                    }

                    // Guardian parameters are repopulated for system families whose chosen
                    // representation has parameters. The key is built from that representation's
                    // kind and GUID but uses the primary's property name.
                    if (effectivePrimayItem.PropertyType == PropertyType.SystemFamily &&
                        (cpLocalToEntity?.ParameterCollection?.Any() ?? false))
                    {
                        string actualSystemFamilyName = effectivePrimayItem.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName;
                        GuardianParameterAdapator.PopulateGuardianParameterForCloudOrProject(new Tuple<GuardianPropertyKinds, string, string>(cpLocalToEntity.SystemFamilyTypeDetails.GuardianPropertyKind, actualSystemFamilyName, cpLocalToEntity?.CloudPropertyGuid), cpLocalToEntity, localDocument, true, false);
                    }
                }

                // Collects every primary whose duplicate items or counterparts have become
                // invalid. Their sync data is rebuilt with false as the second argument, unlike
                // the true used for the effective primary.
                List<IPropertyItem> primaryItemsOtherItem = syncDataProvider.PrimaryPropertyListRef.Where(x => (x?.DuplicateCounterpartItems?.Any(y => !y.EnsureIsValidItem()) ?? false)
                                || x.CounterpartSyncableItem?.EnsureIsValidItem() == false
                                || x.CounterpartWithSameName?.EnsureIsValidItem() == false)
                                .ToList();

                primaryItemsOtherItem.ForEach(x => x.ResetSyncItems());
                syncDataProvider.PopulateSyncItems(primaryItemsOtherItem, false);

                // final population of sync items
                effectivePrimayItem?.ResetSyncItems();
                syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { effectivePrimayItem }, true);
            }
            else
            {
                // if the user did the matching manually there is a scenario when no modification is done on the secondary document, 
                //  but still need to update it with current name, content and guid. (especially when pulling specefic property from cloud hub)
                effectivePrimayItem?.ResetSyncItems();
                syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { effectivePrimayItem }, true);
            }
            (effectivePrimayItem as CloudEntity).RefreshCaption();

            var isPrimaryNameSaved = takePrimary && options.ModifyName;
            bool isPrimaryContentSaved;

            isPrimaryContentSaved = takePrimary && options.ModifyContent;
            // && binds tighter than ||, so this reads (!isPrimaryNameSaved &&
            // isPrimaryContentSaved) || no secondary. Taking the primary with content but not name
            // qualifies, as does a missing secondary. Taking the primary with both name and
            // content while a secondary is present does not.
            if (!isPrimaryNameSaved && isPrimaryContentSaved || effectiveSecondaryItem == null)
            {
                var rawSoapStamp = MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument);
                var primaryId = new List<Autodesk.Revit.DB.ElementId>() { editedElementId };

                List<Autodesk.Revit.DB.ElementId> secondaryId = null, tertiaryId = null;
                // With no secondary, the edited id goes in the secondary list. Otherwise the
                // condition above implies that the primary side was taken, and the id goes in the
                // tertiary list, so one list is set whenever this block runs. The id may be null
                // when the apply step produced none.
                if (effectiveSecondaryItem == null)
                {
                    secondaryId = primaryId;
                }
                else if (takePrimary)
                {
                    tertiaryId = primaryId;
                }

                if (secondaryId != null || tertiaryId != null)
                {
                    var transName = GetTransasctionNameFromOptions(options, effectivePrimayItem.PropertyType);
                    // The document cookie, a transaction name built like the apply step's, and the
                    // id lists go to the application's changeset gathering under a new operation
                    // entry. The buffered changesets for that cookie are then read back to seed
                    // the secondary's element history.
                    SoapApplication.GetEventChangest(syncDataProvider.RevitDocument, rawSoapStamp, new List<string>() { transName }, secondaryId, tertiaryId, null, OperationTracker.NewEntry());

                    if (effectiveSecondaryItem != null)
                    {
                        var buffered = Analytics.AnalyticsBuffer.Instance.GetBufferredChangests(rawSoapStamp, false, false);
                        if (buffered?.Any() == true && effectiveSecondaryItem.EnsureIsValidItem())
                        {
                            if (effectiveSecondaryItem != null && effectiveSecondaryItem is IHistoryItem historySupportingItem)
                            {
                                historySupportingItem.AcquireElementHistoryFromChangesetList(buffered.Select(y => (IChangeset)y).ToList());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the preview image of the secondary item and of the destination items linked to the same cloud property
        /// </summary>
        /// <param name="syncDataProvider"></param>
        /// <param name="secondaryItem"></param>
        /// <param name="effectivCP"></param>
        private static void RefreshPreviewImageForSecondaryItem(ISyncDataProvider syncDataProvider, IPropertyItem secondaryItem, CloudProperty effectivCP)
        {
            // A null secondary leaves everything untouched. Otherwise the preview URL is cleared
            // on the secondary and on each destination item of the same type that has a
            // representation and whose cloud property id equals effectivCP's GUID. The secondary's
            // preview is then rebuilt, and change notifications are raised for PreviewImage and
            // Caption.
            if (secondaryItem != null)
            {
                secondaryItem.GuardianPropertyRepresentation.PropertyBasicInfo.PreviewImageUrl = null;
                var ciList = syncDataProvider.GetAllDestinationItems(secondaryItem.PropertyType.Value).Where(x => string.Equals(x.GetCloudPropertyUniqueId(),
                                                                effectivCP.CloudPropertyGuid) && x.GuardianPropertyRepresentation != null)?.ToList();
                ciList?.ForEach(x => x.GuardianPropertyRepresentation.PropertyBasicInfo.PreviewImageUrl = null);

                secondaryItem.ResetPreviewImages();
                // Reading PreviewImage after ResetPreviewImages is kept for its side effect of
                // populating the image, as the notes at the other reads say; the value itself is
                // not used.
                var image = secondaryItem.PreviewImage;

                secondaryItem.RefreshProperty(nameof(secondaryItem.PreviewImage));
                secondaryItem.RefreshProperty(nameof(secondaryItem.Caption));
            }
        }

        /// <summary>
        /// This function re-syncs other project items those were already synced with the primary item
        /// since it is getting synced to a different secondary item in the current run.
        /// modifies the Cookie GUID to null for those items, so that they are made free of primary property.
        /// </summary>
        /// <param name="effectivePrimayItem"></param>
        /// <param name="effectiveSecondaryItem"></param>
        /// <param name="syncDataProvider"></param>
        private static void RefreshOtherSecondaryLinkedToPrimary(IPropertyItem effectivePrimayItem, IPropertyItem effectiveSecondaryItem, ISyncDataProvider syncDataProvider)
        {
            // Destination items whose cookie equals the primary's cloud id lose that cookie,
            // except the chosen secondary, which is excluded by reference. When a workspace GUID
            // is available, each of them then gets a cookie ensured for that workspace. For
            // example, if items A and B both carry the primary's id and A is chosen, only B
            // changes.
            var itemsUsingThePrimaryProperty = syncDataProvider.GetAllDestinationItems(effectivePrimayItem.PropertyType.Value).ToList()
                            .Where(x => (string.Equals(x.SyncCookieGuid, effectivePrimayItem.GetCloudPropertyUniqueId()) && (x != effectiveSecondaryItem)));


            var workspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
            itemsUsingThePrimaryProperty.ToList().ForEach(x =>
            {
                x.SyncCookieGuid = null;
                if (!string.IsNullOrEmpty(workspaceGuid))
                    x.EnsureSyncCookieGuid(workspaceGuid);
            });
        }

        /// <summary>
        /// This function re-syncs primary property with the secondary project items 
        /// since the cookie gets modified in the previous workflow
        /// </summary>
        /// <param name="effectivePrimayItem"></param>
        /// <param name="effectiveSecondaryItem"></param>
        /// <param name="syncDataProvider"></param>
        /// <param name="prevSyncToItemsCookieValue"></param>
        private static void RefreshPrimaryItemSyncedToSelectedSecondary(IPropertyItem effectivePrimayItem, IPropertyItem effectiveSecondaryItem,
                                                                  ISyncDataProvider syncDataProvider, string prevSyncToItemsCookieValue)
        {
            // Runs only when the target had a cookie before this sync. Every other primary synced
            // with that cookie is reset, repopulated and refreshed. After that, the secondary's
            // representation is cleared and its preview is rebuilt.
            if (!string.IsNullOrEmpty(prevSyncToItemsCookieValue))
            {
                var itemsLinkedToSecondary = syncDataProvider.GetPrimayItemsSyncedWith(prevSyncToItemsCookieValue).Where(x => x != effectivePrimayItem);
                if (itemsLinkedToSecondary != null && itemsLinkedToSecondary.Any())
                {
                    itemsLinkedToSecondary.ToList().ForEach(x => x.ResetSyncItems());
                    syncDataProvider.PopulateSyncItems(itemsLinkedToSecondary, true);
                    itemsLinkedToSecondary.ToList().ForEach(x => x.RefreshSyncProperties());
                    effectiveSecondaryItem.GuardianPropertyRepresentation = null;
                    if (effectiveSecondaryItem != null)
                        _ = effectiveSecondaryItem.GuardianPropertyRepresentation;

                    effectiveSecondaryItem.ResetPreviewImages();
                    var image = effectiveSecondaryItem.PreviewImage;
                    effectiveSecondaryItem.RefreshProperty(nameof(effectiveSecondaryItem.PreviewImage));
                }
            }
        }

        /// <summary>
        /// This function will apply appropriate changes in the revit document. 
        /// </summary>
        /// <param name="primaryPropItem"></param>
        /// <param name="secondaryPropertyItem"></param>
        /// <returns>Returns true if the operation has succeeded successfully. Else false</returns>
        private bool ApplyPropertyChangesToProject(IPropertyItem primaryPropItem, IPropertyItem secondaryPropertyItem, PropertySyncOptions options,
                                                   ISyncDataProvider syncDataProvider, bool startNewTransaction, out Autodesk.Revit.DB.ElementId elementId,
                                                   Window ownerWindow, out bool analyticsGathered)
        {
            // When the options take the secondary side, the tuple holds the effective property
            // built from the project item together with the target's cookie. Otherwise it holds
            // the primary's representation and an empty cookie. The tuple's second value is what
            // the pattern, view filter, parameter and system family writers receive.
            bool result;
            var originalCookieGuid = string.Empty;
            CloudProperty primaryCloudProperty = primaryPropItem.GuardianPropertyRepresentation;

            Tuple<CloudProperty, string> primaryCloudPropertyTuple = null;
            if (options.TakeSecondary)
            {
                originalCookieGuid = secondaryPropertyItem?.SyncCookieGuid;
                primaryCloudPropertyTuple = new Tuple<CloudProperty, string>(GetEffectiveCloudPropertyObject(secondaryPropertyItem, options), originalCookieGuid);
            }
            else
                primaryCloudPropertyTuple = new Tuple<CloudProperty, string>(primaryCloudProperty, originalCookieGuid);

            // Differentiate between an Autodesk.Revit.DB.Category and an Autodesk.Revit.DB.Element
            if (MainOrAssociatedPropertyItem.PropertyType == PropertyType.LineStyle)
            {
                // The branch follows MainOrAssociatedPropertyItem's type, not primaryPropItem's.
                // Line styles are handled as categories and receive the primary's representation
                // even when the options take the secondary side; every other type receives the
                // tuple.
                elementId = UpdateProjectCategory(MainOrAssociatedPropertyItem.Context, primaryCloudProperty, options,
                                                  secondaryPropertyItem, syncDataProvider, startNewTransaction, out result, out analyticsGathered,
                                                  ownerWindow);
            }
            else
            {
                elementId = UpdateProjectElement(MainOrAssociatedPropertyItem.Context, primaryCloudPropertyTuple, options, secondaryPropertyItem,
                                                 syncDataProvider, startNewTransaction, out result, out analyticsGathered, ownerWindow);
            }

            // Update the Guardian Property after the sync to project (revit file) is performed
            if (result)
            {
                // After a successful write, taking the primary side gives the target a deep clone
                // of what was written. Taking the secondary side makes the effective property the
                // main item's representation. A target without a representation is left as it is.
                if (options.TakePrimary && secondaryPropertyItem?.GuardianPropertyRepresentation != null)
                {
                    secondaryPropertyItem.GuardianPropertyRepresentation = SoapCommonUtils.DeepClone(primaryCloudPropertyTuple.Item1);
                }
                else if (options.TakeSecondary)
                {
                    this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation = primaryCloudPropertyTuple.Item1;
                }
            }

            return result;
        }

        /// <summary>
        /// This function handles the exceptional cases where the CP uploaded to the hub has validation warnings and 
        /// hence the CP was replaced by a different item. 
        /// In such situations the item is replaced in the item provider and in the Guardian Property object
        /// </summary>
        /// <param name="options"></param>
        /// <param name="syncDataProvider"></param>
        /// <param name="result"></param>
        /// <param name="addOrEditDetail"></param>
        /// <param name="replacedWithItemName"></param>
        /// <returns></returns>
        private bool ProcessChangeResultsForSuccessOrFailure(PropertySyncOptions options,
                                                             ISyncDataProvider syncDataProvider, CloudPropertyChangeResultV2 result, AddOrEditCloudPropertyDetail addOrEditDetail, out string replacedWithItemName)
        {
            // The property failed when the result lists a failure whose GUID equals the main
            // representation's; a null result, or no matching entry, counts as success. For
            // example, an upload rejected for this GUID returns false and hands back the name from
            // the failure entry. The null result passed after a rename mapping always succeeds.
            CloudProperty primaryCloudProperty = this.MainOrAssociatedPropertyItem.GuardianPropertyRepresentation;
            CloudPropertyChangeFailureInfo failureInfo = result?.FailedPropertyInfokBackingField?.FirstOrDefault(x =>
                                                      x.CloudPropertyGuidProposedOrRead == primaryCloudProperty.CloudPropertyGuid);

            bool resultantOperation = failureInfo == null;
            if (resultantOperation)
            {
                replacedWithItemName = null;
                // On success, the uploaded values are written back in place: the type-specific
                // details, parameter collection, name and modification data overwrite the main
                // representation. SyncProperty_woLinking takes its snapshot before this happens so
                // that it can undo these edits.
                CloudProperty clouPropertyToUpdate = addOrEditDetail.CloudProperty;
                switch ((PropertyType)primaryCloudProperty.PropertyType.Value)
                {
                    case PropertyType.FillPattern:
                        primaryCloudProperty.FillPatternDetails =
                            clouPropertyToUpdate.FillPatternDetails;
                        break;
                    case PropertyType.LinePattern:
                        primaryCloudProperty.LinePatternDetails =
                            clouPropertyToUpdate.LinePatternDetails;
                        break;
                    case PropertyType.LineStyle:
                        primaryCloudProperty.LineStyleDetails =
                            clouPropertyToUpdate.LineStyleDetails;
                        break;
                    case PropertyType.ViewFilter:
                        primaryCloudProperty.ViewFilterDetails =
                            clouPropertyToUpdate.ViewFilterDetails;
                        break;
                    case PropertyType.SharedParameter:
                    case PropertyType.ProjectParameter:
                        primaryCloudProperty.ParameterDetails =
                            clouPropertyToUpdate.ParameterDetails;
                        break;
                    case PropertyType.SystemFamily:
                        primaryCloudProperty.SystemFamilyTypeDetails =
                            clouPropertyToUpdate.SystemFamilyTypeDetails;
                        break;
                    case PropertyType.Material:
                    case PropertyType.Subcategory:
                    case PropertyType.ViewTemplate:
                    default:
                        break;
                }

                // Update the parameter collections
                primaryCloudProperty.ParameterCollection = clouPropertyToUpdate.ParameterCollection;

                // Update the rest of the meta data
                primaryCloudProperty.PropertyBasicInfo.PropertyName = clouPropertyToUpdate.PropertyBasicInfo.PropertyName;
                primaryCloudProperty.PropertyBasicInfo.ModifedBy = clouPropertyToUpdate.PropertyBasicInfo.ModifedBy;
                primaryCloudProperty.PropertyBasicInfo.ModifiedDateUtc = clouPropertyToUpdate.PropertyBasicInfo.ModifiedDateUtc;

                // If Link Properties is true, then we need to clear the preview image, as it is already updated to the Cloud Hub, but locally we still have the old image
                if (options.LinkProperties)
                {
                    // The preview is reset only when the upload changed the content or the whole
                    // property; a name-only change keeps the current image.
                    if ((addOrEditDetail.ModifyContent ?? false) || (addOrEditDetail.ModifyFull ?? false))
                    {
                        this.MainOrAssociatedPropertyItem.GetCloudProperty().PropertyBasicInfo.PreviewImageUrl = null;
                        this.MainOrAssociatedPropertyItem.ResetPreviewImages();
                        var image = this.MainOrAssociatedPropertyItem.PreviewImage; // This will be required to populate the image.

                        this.MainOrAssociatedPropertyItem.RefreshProperty(nameof(this.MainOrAssociatedPropertyItem.PreviewImage));
                    }
                }
            }
            else
            {
                (this.MainOrAssociatedPropertyItem as ISyncable)?.ProcessValidationIssue(failureInfo.ReasonCode);
                // The reason code goes to the item when it is ISyncable. The name from the failure
                // entry is returned as the item that replaces this one.
                replacedWithItemName = failureInfo.CloudPropertyName;
            }

            return resultantOperation;
        }

        /// <summary>
        /// Builds the cloud property taken from the project item, combined with the data of the primary item
        /// </summary>
        /// <param name="syncToProjectPropertyItem"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private CloudProperty GetEffectiveCloudPropertyObject(IPropertyItem syncToProjectPropertyItem, PropertySyncOptions options)
        {
            // Returns null unless a target exists, the options take the secondary side, and the
            // two items are not identical. The result starts as a deep clone of the main
            // representation, then takes the current user, the current UTC time, the target's
            // caption as its name, the target's parameters and the running Revit version. Each
            // call builds a new object, and SyncProperty_woLinking builds one while applying and
            // another for the upload detail.
            IPropertyItem mainItem = MainOrAssociatedPropertyItem;
            bool takeSecondary = options.TakeSecondary;
            CloudProperty effectiveCloudProperty = null;

            if (syncToProjectPropertyItem != null && takeSecondary && !options.ArePrimaryAndToSyncIdentical)
            {
                effectiveCloudProperty = SoapCommonUtils.DeepClone(mainItem.GuardianPropertyRepresentation);
                effectiveCloudProperty.PropertyBasicInfo.ModifedBy = mainItem?.Context?.GuardianContext?.LicenseInfo?.UserName;
                effectiveCloudProperty.PropertyBasicInfo.ModifiedDateUtc = DateTime.UtcNow;
                effectiveCloudProperty.PropertyBasicInfo.PropertyName = syncToProjectPropertyItem.Caption;
                effectiveCloudProperty.ParameterCollection = syncToProjectPropertyItem.GuardianPropertyRepresentation.ParameterCollection;
                effectiveCloudProperty.GuardianDisplayUnitSystem = mainItem?.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem;
                effectiveCloudProperty.PropertyBasicInfo.RevitVersion = SoapApplication.LicenseInfo.RevitVersion;

                CloudProperty projectCloudProperty = syncToProjectPropertyItem.GuardianPropertyRepresentation;
                switch (mainItem.PropertyType)
                {
                    case PropertyType.Material:
                    case PropertyType.Subcategory:
                    case PropertyType.ViewTemplate:
                        break;
                    case PropertyType.FillPattern:
                        // Fill and line patterns keep the main item's unit: it is written onto the
                        // project representation's details before those details are assigned to
                        // the effective property.
                        projectCloudProperty.FillPatternDetails.Unit = mainItem.GetCloudProperty().FillPatternDetails.Unit;
                        effectiveCloudProperty.FillPatternDetails = projectCloudProperty.FillPatternDetails;
                        break;
                    case PropertyType.LinePattern:
                        projectCloudProperty.LinePatternDetails.Unit = mainItem.GetCloudProperty().LinePatternDetails.Unit;
                        effectiveCloudProperty.LinePatternDetails = projectCloudProperty.LinePatternDetails;
                        break;
                    case PropertyType.SystemFamily:
                        // System families also receive parameters from later Revit versions and
                        // have their parameters aligned with the main item by
                        // UpdateSystemFamilyProjectOrCloudData.
                        effectiveCloudProperty.SystemFamilyTypeDetails = projectCloudProperty.SystemFamilyTypeDetails;
                        SyncBehaviorBase.AddLaterRevitVersionParameters(effectiveCloudProperty, mainItem.DocumentEntityManager);
                        UpdateSystemFamilyProjectOrCloudData(effectiveCloudProperty, projectCloudProperty);
                        break;
                    case PropertyType.ViewFilter:
                        effectiveCloudProperty.ViewFilterDetails = SoapCommonUtils.DeepClone(projectCloudProperty.ViewFilterDetails);
                        break;
                    case PropertyType.LineStyle:
                        effectiveCloudProperty.LineStyleDetails = SoapCommonUtils.DeepClone(projectCloudProperty.LineStyleDetails);
                        break;
                    case PropertyType.SharedParameter:
                    case PropertyType.ProjectParameter:
                        effectiveCloudProperty.ParameterDetails = SoapCommonUtils.DeepClone(projectCloudProperty.ParameterDetails);
                        break;
                    default:
                        break;
                }

                if (options.TakePrimary)
                {
                    syncToProjectPropertyItem.GuardianPropertyRepresentation = effectiveCloudProperty;
                }
            }

            return effectiveCloudProperty;
        }

        /// <summary>
        /// Gets the cloud property uplod detail object
        /// </summary>
        /// <param name="syncToProjectPropertyItem"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private AddOrEditCloudPropertyDetail GetCloudPropertyUploadDetail(IPropertyItem syncToProjectPropertyItem, PropertySyncOptions options)
        {
            // ModifyFull is true when both name and content change, or when neither does. For
            // example, name only gives false, name with content gives true, and neither gives
            // true, since a non-null detail means the items are not identical. A null effective
            // property, from identical items, a missing target or options not taking the secondary
            // side, yields no detail.
            CloudProperty primaryCloudProperty = GetEffectiveCloudPropertyObject(syncToProjectPropertyItem, options);

            return primaryCloudProperty == null ? null : new AddOrEditCloudPropertyDetail
            {
                CloudProperty = primaryCloudProperty,
                ModifyName = options.ModifyName,
                ModifyContent = options.ModifyContent,
                ModifyFull = (options.ModifyName && options.ModifyContent) || (!options.ModifyName && !options.ModifyContent && !options.ArePrimaryAndToSyncIdentical)
            };
        }

        /// <summary>
        /// Updates the data of system family object with the settings provided in CP or project depending on the syncing options.
        /// </summary>
        /// <param name="effectiveCloudProperty"></param>
        /// <param name="syncProjectPropertyItem"></param>
        private void UpdateSystemFamilyProjectOrCloudData(CloudProperty effectiveCloudProperty, CloudProperty syncProjectPropertyItem)
        {
            // Walks the visible parameters of the effective property, stamping each with the
            // project's property name and the main item's cloud GUID. Each one is then paired by
            // ID with a parameter in the main item's representation, here named projectParams. The
            // pair supplies the dropdown source, the associated properties and the ordinate
            // associations.
            var projectParams = MainOrAssociatedPropertyItem.GuardianPropertyRepresentation.ParameterCollection;
            var id = MainOrAssociatedPropertyItem.UPI.ElementIdWrapper.CloudPropertyGuid;

            foreach (var effectiveParam in effectiveCloudProperty?.ParameterCollection?.Where(x => x?.ControlVisible ?? false))
            {
                effectiveParam.SetPropertyName(syncProjectPropertyItem.PropertyBasicInfo.PropertyName);
                effectiveParam.SetPropertyGuid(id);

                // Parameters with no partner of the same ID keep only the name and GUID stamped
                // above.
                var projectParam = projectParams?.FirstOrDefault(x => x.ID == effectiveParam.ID);
                if (projectParam != null)
                {
                    effectiveParam.DropDownSourceType = projectParam.DropDownSourceType;
                    // Only element-id parameters whose partner lists associated properties take
                    // over that list and resolve an associated GUID.
                    if (effectiveParam.ParameterStorageTypeEnum == ParameterStorageType.ElementId &&
                        (projectParam?.AssociatedProperties?.Any() ?? false))
                    {
                        effectiveParam.AssociatedProperties = projectParam.AssociatedProperties;
                        switch (effectiveParam.AssociatedPropertyTypeEnum)
                        {
                            case GuardianPropertyKinds.SystemFamilyType_Text:
                            case GuardianPropertyKinds.SystemFamilyType_Grid:
                            case GuardianPropertyKinds.SystemFamilyType_Level:
                            case GuardianPropertyKinds.SystemFamilyType_FilledRegion:
                            case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                            case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                            case GuardianPropertyKinds.LinePattern:
                            case GuardianPropertyKinds.FillPattern:
                                // For these kinds, a value other than the None, Default or Solid
                                // resource strings is resolved to the ID of the associated
                                // property with exactly that element name. For example, the value
                                // Dash with an association named Dash whose ID is 412 stores 412.
                                // The marker values themselves are stored as their text.
                                if (!string.Equals(effectiveParam.ValueAsString, Resources.None)
                                    && !string.Equals(effectiveParam.ValueAsString, Resources.Default)
                                    && !string.Equals(effectiveParam.ValueAsString, Resources.Solid))
                                {
                                    var richfullAssociatedItem = effectiveParam.AssociatedProperties?.Where(x => string.Equals(x?.ElementName, effectiveParam.ValueAsString))?.FirstOrDefault();
                                    string associatedElementId = richfullAssociatedItem?.ID;

                                    // When no association matches, continue moves to the next
                                    // parameter of the foreach, so this parameter also skips the
                                    // ordinate handling below.
                                    if (string.IsNullOrWhiteSpace(associatedElementId))
                                        continue;

                                    effectiveParam.SetAssociatedGuid(associatedElementId);
                                }
                                else
                                {
                                    effectiveParam.SetAssociatedGuid(effectiveParam.ValueAsString);
                                }
                                break;
                            // Centerline, symbol and raster image kinds store the displayed value
                            // as the associated GUID without any lookup.
                            case GuardianPropertyKinds.Centerline:
                            case GuardianPropertyKinds.Symbol:
                            case GuardianPropertyKinds.RasterImage:
                                effectiveParam.SetAssociatedGuid(effectiveParam.ValueAsString);
                                break;
                            default:
                                break;
                        }
                    }

                    // An ordinate parameter takes the associated-property list of its partner's
                    // first ordinate association and applies it to every one of its own ordinate
                    // associations. This happens only when both sides have entries.
                    if (effectiveParam.SpecialParameterType == SpecialParameterType.Ordinates)
                    {
                        var propertyAssoications = effectiveParam.OrdinateDimensionSettingDetails?.PropertyAssociations;
                        if (propertyAssoications?.Any() ?? false)
                        {
                            var ordinateProjectAssociatedItem = projectParam.OrdinateDimensionSettingDetails?.PropertyAssociations?.FirstOrDefault()?.AssociatedProperties;
                            if (ordinateProjectAssociatedItem?.Any() ?? false)
                            {
                                foreach (var x in effectiveParam.OrdinateDimensionSettingDetails.PropertyAssociations)
                                {
                                    x.AssociatedProperties = ordinateProjectAssociatedItem;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the property changes to the cloud service
        /// </summary>
        /// <param name="propertyChangeData"></param>
        private static async Task<CloudPropertyChangeResultV2> perform_UploadToCloud(CloudPropertyChangeDataV2 propertyChangeData)
        {
            // Sends the payload, with the licensed user name, which may be null, to the mapping
            // helper's change processing and returns its result as is. Callers look for failures
            // by GUID, and for them a null result means no failure.
            var result = await Mapping.MelreNixAppHelper.Instance.ProcessCloudPropertyChangesV3(Revit.Applications.SoapApplication.LicenseInfo?.UserName, propertyChangeData).ConfigureAwait(false);
            return result;
        }

        private Autodesk.Revit.DB.ElementId UpdateProjectElement(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, Tuple<CloudProperty, string> primaryCPTuple, PropertySyncOptions options, IPropertyItem syncToProjectPropertyItem, ISyncDataProvider syncProvider, bool startNewTransaction, out bool savedSuccessfully, out bool analyticsGathered, Window ownerWindow)
        {
            // Runs its work synchronously on the provider's dispatcher. Name and content are
            // written only when the options take the primary side, and the GUID whenever
            // properties are linked. With startNewTransaction, a name change goes through the base
            // class's rename mapping; other writes run UpdateProjectInternal in a Transaction that
            // counts as saved only when Commit reports Committed. Without startNewTransaction, the
            // writes join the caller's transaction.
            bool transactionSuccessful = false;
            bool mappingProcessingUsed = false;
            Autodesk.Revit.DB.ElementId elementId = null;
            bool useMappingProcessing = true;
            syncProvider.Dispatcher.Invoke(() =>
            {
                var takePrimary = options.TakePrimary;
                var takeSecondary = options.TakeSecondary;

                bool setName = takePrimary && options.ModifyName;
                bool setContent = takePrimary && options.ModifyContent;
                bool setGuid = options.LinkProperties;

                string transactionName = GetTransasctionNameFromOptions(options, MainOrAssociatedPropertyItem.PropertyType);

                // The options are stored on the provider before any write path runs.
                syncProvider.SyncOptions = options;
                if (startNewTransaction)
                {
                    if (!setName)
                    {
                        useMappingProcessing = false;
                    }

                    if (useMappingProcessing)
                    {
                        mappingProcessingUsed = true;
                        var revitElementForSyncToItem = syncToProjectPropertyItem?.GetDataObject();
                        // The rename mapping path leaves elementId null, so this method returns
                        // null even when the mapping succeeds.
                        transactionSuccessful = UpdateProjectProperty_mappingProcessing(context.GuardianPropertyManager.SyncDataProvider.CounterpartContext,
                                                                                        syncToProjectPropertyItem, takePrimary,
                                                                                        primaryCPTuple, options, syncProvider, ownerWindow,
                                                                                        setName, setContent, setGuid, transactionName, false);
                    }
                    else
                    {
                        using (var tran = new Autodesk.Revit.DB.Transaction(syncProvider.RevitDocument))
                        {
                            tran.Start(transactionName);
                            // When the write fails, Commit is never called, and the using block
                            // disposes the started transaction, which Revit rolls back.
                            if (UpdateProjectInternal(options, syncToProjectPropertyItem, syncProvider, ref elementId, takeSecondary, primaryCPTuple, ref setName, ref setContent, setGuid, ownerWindow))
                            {
                                var status = tran.Commit();
                                transactionSuccessful = status == Autodesk.Revit.DB.TransactionStatus.Committed;
                            }
                        }
                    }
                }
                else
                {
                    transactionSuccessful = UpdateProjectInternal(options, syncToProjectPropertyItem, syncProvider, ref elementId, takeSecondary, primaryCPTuple, ref setName, ref setContent, setGuid, ownerWindow);
                }
            });

            savedSuccessfully = transactionSuccessful;
            analyticsGathered = mappingProcessingUsed;
            // A failed save reports no element id, even when an existing element was found.
            return transactionSuccessful ? elementId : null;

            // Updates the matching project element, or creates a new one when the project has none.
            bool UpdateProjectInternal(PropertySyncOptions syncOptions, IPropertyItem syncToProjectPropertyItemLocal, ISyncDataProvider syncDataProviderLocal,
                                       ref Autodesk.Revit.DB.ElementId elementIdLocal, bool takeProject, Tuple<CloudProperty, string> cpTuple,
                                       ref bool setNameLocal, ref bool setContentLocal, bool setGuidLocal, Window window)
            {
                // Updates the target's element when it exists and otherwise creates one from the
                // cloud property. The name and content flags are ref parameters, so the cookie
                // check below can switch them off for the writes that follow.
                var element = syncToProjectPropertyItemLocal?.GetDataObject() as Autodesk.Revit.DB.Element;
                bool succeeded = true;
                var document = syncDataProviderLocal.RevitDocument;

                if (element != null)
                {
                    // Applies when the options take the project side and the target's cookie
                    // differs from the effective property's GUID, for example cookie A against
                    // GUID B. The target is then paired with another property, so its name and
                    // content are not overwritten. Content is kept only when the representation
                    // holds associated properties.
                    if (takeProject && !string.Equals(syncToProjectPropertyItemLocal.SyncCookieGuid, cpTuple.Item1.CloudPropertyGuid))
                    {
                        setNameLocal = setContentLocal = false;
                        if (syncToProjectPropertyItemLocal.GuardianPropertyRepresentation.ContainsAssociatedPropertyInParameters)
                        {
                            setContentLocal = true;
                        }
                    }

                    // With all three flags false, nothing is written, yet the element's id is
                    // still reported below.
                    if (setNameLocal || setContentLocal || setGuidLocal)
                    {
                        switch (MainOrAssociatedPropertyItem?.PropertyType)
                        {
                            case PropertyType.Material:
                            case PropertyType.Subcategory:
                            case PropertyType.ViewTemplate:
                                break;
                            case PropertyType.FillPattern:
                                FillPatternHelper.UpdateFillpatternInProject(document, element as Autodesk.Revit.DB.FillPatternElement, cpTuple, setNameLocal, setContentLocal, setGuidLocal);
                                break;
                            case PropertyType.LineStyle:
                                LineStylesAdapter.Update(document, element.Category, cpTuple.Item1,
                                                         new PropertySaveOptions { SaveName = setNameLocal, SaveContent = setContentLocal, SaveGuid = setGuidLocal });
                                break;
                            case PropertyType.LinePattern:
                                LinePatternHelper.UpdateLinePatternInProject(document, element as Autodesk.Revit.DB.LinePatternElement, cpTuple, setNameLocal, setContentLocal, setGuidLocal);
                                break;
                            case PropertyType.ViewFilter:
                                // Taking the cloud side first checks that every parameter the
                                // filter uses exists in the project; taking the project side skips
                                // this check. A missing parameter fails the write.
                                bool allFilterParametersExist = true;
                                if (!takeProject)
                                {
                                    allFilterParametersExist = AreViewFilterAllProjectParametersExistsInTheProject(document, cpTuple.Item1);
                                }

                                if (allFilterParametersExist)
                                {
                                    ViewFiltersAdapter.UpdateViewFilterInProject(document, element as Autodesk.Revit.DB.ParameterFilterElement, cpTuple.Item1, cpTuple.Item2,
                                                                                 new PropertySaveOptions { SaveName = setNameLocal, SaveContent = setContentLocal, SaveGuid = setGuidLocal });
                                }
                                else
                                {
                                    succeeded = false;
                                }
                                break;
                            case PropertyType.SharedParameter:
                            case PropertyType.ProjectParameter:
                                bool applyParameterChanges = true;
                                // For shared parameters, the user is asked to confirm when the
                                // update would remove categories from the project. Cancelling
                                // fails the write and leaves the element unchanged.
                                if (MainOrAssociatedPropertyItem?.PropertyType == PropertyType.SharedParameter)
                                {
                                    var categoriesToRemove = ParameterAdapter.GetCategoriesToRemoveFromProject(document, element as Autodesk.Revit.DB.ParameterElement, cpTuple.Item1);
                                    if (categoriesToRemove?.Any() ?? false)
                                    {
                                        applyParameterChanges = MessageDialog.ShowOKCancelDialog(Resources.SharedParametersView_ChangeCategoriesConfirmationForSync, MessageDialogStyle.None);
                                    }
                                }

                                if (applyParameterChanges)
                                {
                                    ParameterAdapter.Update(document, element as Autodesk.Revit.DB.ParameterElement, cpTuple.Item1, cpTuple.Item2,
                                                            new PropertySaveOptions { SaveName = setNameLocal, SaveContent = setContentLocal, SaveGuid = setGuidLocal }, true);
                                }
                                else
                                {
                                    succeeded = false;
                                }
                                break;
                            case PropertyType.SystemFamily:
                                // As with view filters, the parameter check runs only when the
                                // cloud side is taken. Associated properties are ensured or
                                // created before the associated element ids are resolved and the
                                // type is updated.
                                bool allSystemFamilyParametersExist = true;
                                if (!takeProject)
                                {
                                    allSystemFamilyParametersExist = AreSystemFamilyTypeAllProjectParametersExistsInTheProject(document, cpTuple.Item1);
                                }

                                if (allSystemFamilyParametersExist
                                    && SystemFamilyOperations.EnsureAndCreateNewAssociatedPropertyIfNotExists(syncDataProviderLocal, cpTuple.Item1, MainOrAssociatedPropertyItem.IsCloudProperty))
                                {
                                    if (cpTuple != null)
                                    {
                                        UpdateAssociatedElementIds(syncDataProviderLocal, cpTuple);
                                    }

                                    SystemFamilyTypeHelper.UpdateSystemFamilyInProject(document, element as Autodesk.Revit.DB.ElementType, cpTuple, setNameLocal, setContentLocal, setGuidLocal, false);
                                }
                                else
                                {
                                    succeeded = false;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    if (setNameLocal)
                    {
                        syncToProjectPropertyItemLocal.RefreshProperty(nameof(syncToProjectPropertyItemLocal.Caption));
                    }

                    // The id is taken from the existing element whether or not the write
                    // succeeded.
                    elementIdLocal = element.Id;
                }
                else
                {
                    // Creation branch: each new element is built from the cloud property and then
                    // updated with only the GUID flag, which follows LinkProperties. System
                    // families are the exception and pass name and content as true.
                    Autodesk.Revit.DB.Element newElement = null;
                    switch (MainOrAssociatedPropertyItem.PropertyType)
                    {
                        case PropertyType.Material:
                        case PropertyType.Subcategory:
                        case PropertyType.ViewTemplate:
                            break;
                        case PropertyType.FillPattern:
                            // A model fill pattern can only be downloaded into a family of a model category
                            if ((document?.IsFamilyDocument ?? false)
                                && cpTuple.Item1?.FillPatternDetails?.FillPatternType == 1
                                && document?.OwnerFamily?.FamilyCategory?.CategoryType != Autodesk.Revit.DB.CategoryType.Model)
                            {
                                SystemFamilyOperations.ShowCannotDownloadModelfillPatternToFamilyMessage();
                                succeeded = false;
                                break;
                            }

                            newElement = FillPatternHelper.CreateNewFillPattern(document, cpTuple.Item1);
                            FillPatternHelper.UpdateFillpatternInProject(document, newElement as Autodesk.Revit.DB.FillPatternElement, cpTuple, false, false, syncOptions.LinkProperties);
                            break;
                        case PropertyType.LineStyle:
                            LineStylesAdapter.Create(document, cpTuple.Item1);
                            LineStylesAdapter.Update(document, element.Category, cpTuple.Item1,
                                                     new PropertySaveOptions { SaveName = false, SaveContent = false, SaveGuid = syncOptions.LinkProperties });
                            break;
                        case PropertyType.LinePattern:
                            newElement = LinePatternHelper.CreateNewLinePattern(document, cpTuple.Item1);
                            LinePatternHelper.UpdateLinePatternInProject(document, newElement as Autodesk.Revit.DB.LinePatternElement, cpTuple, false, false, syncOptions.LinkProperties);
                            break;
                        case PropertyType.ViewFilter:
                            if (AreViewFilterAllProjectParametersExistsInTheProject(document, cpTuple.Item1))
                            {
                                newElement = ViewFiltersAdapter.CreateNewViewFilter(document, cpTuple.Item1);
                                ViewFiltersAdapter.UpdateViewFilterInProject(document, newElement as Autodesk.Revit.DB.ParameterFilterElement, cpTuple.Item1, cpTuple.Item2,
                                                                             new PropertySaveOptions { SaveName = false, SaveContent = false, SaveGuid = syncOptions.LinkProperties });
                            }
                            else
                            {
                                succeeded = false;
                            }
                            break;
                        case PropertyType.SharedParameter:
                        case PropertyType.ProjectParameter:
                            if (MainOrAssociatedPropertyItem.PropertyType == PropertyType.SharedParameter)
                            {
                                // A shared parameter whose name already exists fails before
                                // anything is created.
                                if (ParameterAdapter.IsSharedParameterNameExists(syncDataProviderLocal, cpTuple.Item1?.PropertyBasicInfo?.PropertyName))
                                {
                                    succeeded = false;
                                }
                                else
                                {
                                    newElement = ParameterAdapter.Create(document, cpTuple.Item1);
                                }
                            }

                            if (succeeded)
                            {
                                ParameterAdapter.Update(document, newElement as Autodesk.Revit.DB.ParameterElement, cpTuple.Item1, cpTuple.Item2,
                                                        new PropertySaveOptions { SaveName = false, SaveContent = false, SaveGuid = syncOptions.LinkProperties }, false);
                            }
                            break;
                        case PropertyType.SystemFamily:
                            // Unlike the update branch, creation always checks that the system
                            // family's parameters exist in the project.
                            if (AreSystemFamilyTypeAllProjectParametersExistsInTheProject(document, cpTuple.Item1))
                            {
                                if (cpTuple != null)
                                {
                                    newElement = SystemFamilyTypeHelper.CreateNewSystemFamily(document, cpTuple.Item1, false);
                                    UpdateAssociatedElementIds(syncDataProviderLocal, cpTuple);
                                    SystemFamilyTypeHelper.UpdateSystemFamilyInProject(document, newElement as Autodesk.Revit.DB.ElementType, cpTuple, true, true, syncOptions.LinkProperties, true);
                                }
                            }
                            else
                            {
                                succeeded = false;
                            }
                            break;
                        default:
                            break;
                    }

                    // A created element is added to the counterpart provider's primary document
                    // loader, so that the other side's item lists include it.
                    var counterpartSyncDataProvider = syncDataProviderLocal?.CounterpartContext?.GuardianPropertyManager?.SyncDataProvider;
                    if (newElement != null && counterpartSyncDataProvider != null)
                    {
                        counterpartSyncDataProvider.AddToPrimaryDocLoader(newElement);
                    }

                    // No element id is reported when nothing was created, including for types
                    // whose case writes nothing.
                    elementIdLocal = newElement?.Id;
                }

                return succeeded;
            }
        }

        /// <summary>
        /// Updates or creates the line style category in the project
        /// </summary>
        private Autodesk.Revit.DB.ElementId UpdateProjectCategory(Soap.NewDocLoader.Explorer.PropertyExplorerContext context, CloudProperty primaryCloudProperty, PropertySyncOptions options, IPropertyItem syncToProjectPropertyItem, ISyncDataProvider syncDataProvider, bool startNewTransaction, out bool savedSuccessfully, out bool analyticsGathered, Window ownerWindow)
        {
            // Line-style counterpart of UpdateProjectElement, run synchronously on the dispatcher.
            // Under startNewTransaction, a name change goes through the base class's category
            // mapping and returns early from the delegate. Otherwise CreateOrUpdateProjectCategory
            // runs either in its own Transaction, saved when Commit reports Committed, or inside
            // the caller's transaction, where it always counts as saved.
            bool transactionSuccessful = false;
            bool mappingProcessingUsed = false;
            Autodesk.Revit.DB.ElementId elementId = null;
            bool useMappingProcessing = true;
            syncDataProvider.Dispatcher.Invoke(() =>
            {
                var takePrimary = options.TakePrimary;

                // These save options are handed to CreateOrUpdateProjectCategory, which may switch
                // name and content off before the category is written.
                var saveOptions = new PropertySaveOptions
                {
                    SaveName = takePrimary && options.ModifyName,
                    SaveContent = takePrimary && options.ModifyContent,
                    SaveGuid = options.LinkProperties
                };

                string transactionName = GetTransasctionNameFromOptions(options, MainOrAssociatedPropertyItem.PropertyType);
                Autodesk.Revit.DB.Document document = syncDataProvider.RevitDocument;

                if (startNewTransaction)
                {
                    if (!saveOptions.SaveName)
                    {
                        useMappingProcessing = false;
                    }

                    if (useMappingProcessing)
                    {
                        mappingProcessingUsed = true;
                        transactionSuccessful = SyncBehaviorBase.UpdateProjectCategory(context.GuardianPropertyManager.SyncDataProvider.CounterpartContext,
                                                                                       syncToProjectPropertyItem, primaryCloudProperty, options, document,
                                                                                       ownerWindow, saveOptions, transactionName, false);
                        return;
                    }

                    using (var tran = new Autodesk.Revit.DB.Transaction(syncDataProvider.RevitDocument))
                    {
                        tran.Start(transactionName);
                        // elementId is still null here, so it comes back non-null only when a new
                        // category is created.
                        elementId = CreateOrUpdateProjectCategory(context, primaryCloudProperty, options, syncToProjectPropertyItem, elementId, saveOptions, document);
                        var status = tran.Commit();
                        transactionSuccessful = status == Autodesk.Revit.DB.TransactionStatus.Committed;
                    }

                    if (saveOptions.SaveName)
                    {
                        syncToProjectPropertyItem.RefreshProperty(nameof(syncToProjectPropertyItem.Caption));
                    }
                }
                else
                {
                    elementId = CreateOrUpdateProjectCategory(context, primaryCloudProperty, options, syncToProjectPropertyItem, elementId, saveOptions, document);
                    transactionSuccessful = true;
                }
            });

            savedSuccessfully = transactionSuccessful;
            analyticsGathered = mappingProcessingUsed;
            return transactionSuccessful ? elementId : null;
        }

        /// <summary>
        /// Updates the associated element id against the associated properties
        /// </summary>
        /// <param name="syncDataProvider"></param>
        /// <param name="primaryCPTuple"></param>
        private static void UpdateAssociatedElementIds(ISyncDataProvider syncDataProvider, Tuple<CloudProperty, string> primaryCPTuple)
        {
            // Resolves the element ids that the associated-property parameters of a system family
            // refer to, looking names up among the counterpart document's items. Ordinate
            // parameters resolve each of their associations. Other parameters resolve their
            // displayed value through the associated property lists, then through Revit symbols,
            // centerlines and raster images, and then through fixed marker values.
            List<GuardianParameter> guardianParam = new List<GuardianParameter>();
            if (primaryCPTuple.Item1.ContainsAssociatedPropertyInParameters)
            {
                var valuedVisibleParams = primaryCPTuple.Item1.GetAssociatedPropertiesParameters();

                IPropertyItem counterpart = null;
                foreach (var guardianParameter in valuedVisibleParams)
                {
                    if (guardianParameter.SpecialParameterType == SpecialParameterType.Ordinates)
                    {
                        var propertyAssoications = guardianParameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                        if (propertyAssoications?.Any() ?? false)
                        {
                            foreach (var ordinateAssoication in guardianParameter.OrdinateDimensionSettingDetails.PropertyAssociations)
                            {
                                IEnumerable<IPropertyItem> source = null;

                                // Only arrowhead associations have a search source; any other
                                // association type finds no counterpart and gets -1.
                                switch (ordinateAssoication.AssociatedPropertyType)
                                {
                                    case (int)GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                                        source = syncDataProvider.CounterpartDEM?.SystemFamilies_All?.Where(x => Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName).Equals(GuardianPropertyKinds.SystemFamilyType_Arrowhead));
                                        break;
                                    default:
                                        break;
                                }

                                // The arrowhead type is matched by exact name, and its element id
                                // is written both to the association and as the ordinate settings'
                                // origin tick mark. For example, an association named Arrow A that
                                // matches an item with element id 5120 sets both to 5120.
                                counterpart = source?.Where(x => string.Equals(x.Name, ordinateAssoication.AssociatedPropertyName))?.FirstOrDefault();
                                if (counterpart != null)
                                {
                                    long associatedID = counterpart.UPI.ElementIdWrapper.ElementIdInt;

                                    ordinateAssoication.SetAssociatedElementId(associatedID);
                                    guardianParameter.OrdinateDimensionSettingDetails.OriginTickMarkId = associatedID;
                                }
                                else
                                {
                                    ordinateAssoication.SetAssociatedElementId(-1);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Append suffix string in the name for fillpattern to find the associated id
                        var propertyName = guardianParameter.CommonStringValue
                                                            .Replace(" [" + Resources.ContentLoader_View_FillPatternType_Drafting + "]", "")
                                                            .Replace(" [" + Resources.ContentLoader_View_FillPatternType_Model + "]", "");

                        // Sub-category doesn't ask for the category name
                        if (guardianParameter.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations
                            && guardianParameter.ID == Mapping.ClientModel.Factory.GuardianParameterFactory.DimensionStyle.Key)
                        {
                            propertyName = propertyName.Replace(Resources.LinearDimensionStyle + " : ", "");
                        }

                        // The search uses the name after the fill pattern type suffix has been
                        // removed, and, for the rebar annotation dimension style, after the linear
                        // dimension style prefix has been removed too. It matches exactly against
                        // the associated property list for the parameter's kind.
                        var associatedProperties = GetAssociatedPropertyItems(syncDataProvider.CounterpartDEM, guardianParameter);

                        counterpart = associatedProperties?.Where(x => string.Equals(x.Name, propertyName))?.FirstOrDefault();

                        if (counterpart != null)
                        {
                            guardianParameter.AssociatedElementId = counterpart.UPI.ElementIdWrapper.ElementIdInt;
                        }
                        else if ((guardianParameter.AssociatedPropertyType == (int)GuardianPropertyKinds.Centerline ||
                                  guardianParameter.AssociatedPropertyType == (int)GuardianPropertyKinds.Symbol ||
                                  guardianParameter.AssociatedPropertyType == (int)GuardianPropertyKinds.RasterImage)
                                 && syncDataProvider.CounterpartDEM is RevitDocumentEntityManager &&
                                 guardianParameter.CommonStringValue != GuardianParameterAdapator.SolidString &&
                                 guardianParameter.CommonStringValue != GuardianAssignmentFactory.DefaultString &&
                                 guardianParameter.CommonStringValue != GuardianParameterAdapator.NoneString &&
                                 guardianParameter.CommonStringValue != GuardianParameterAdapator.noneStringWithBracket)
                        {
                            // Centerline, symbol and raster image values that are not a solid,
                            // default or none marker are looked up by element name in the
                            // documents of a Revit-backed counterpart. The ID is parsed as an
                            // integer, and a non-numeric ID leaves AssociatedElementId unchanged.
                            var documents = InitializeParameterFactory.GetDocuments(syncDataProvider.CounterpartDEM.DocumentWrapper);

                            List<ElementParameterWrapper> elements = null;
                            switch (guardianParameter.AssociatedPropertyType)
                            {
                                case (int)GuardianPropertyKinds.Symbol:
                                    elements = InitializeParameterFactory.GetSymbols(documents, guardianParameter.ID);
                                    break;
                                case (int)GuardianPropertyKinds.Centerline:
                                    elements = InitializeParameterFactory.GetCenterlines(documents, syncDataProvider.CounterpartDEM);
                                    break;
                                case (int)GuardianPropertyKinds.RasterImage:
                                    elements = InitializeParameterFactory.GetRasterImages(documents);
                                    break;
                            }

                            var element = elements?.Where(x => string.Equals(x.ElementName, guardianParameter.CommonStringValue))?.FirstOrDefault();
                            if (element != null && int.TryParse(element.ID, out int elementId))
                            {
                                guardianParameter.AssociatedElementId = elementId;
                            }
                        }
                        else
                        {
                            // Any remaining value becomes the associated GUID. The solid, default
                            // and none spellings, listed in several languages, are then mapped to
                            // fixed element ids, and other values keep their current
                            // AssociatedElementId.
                            guardianParameter.SetAssociatedGuid(guardianParameter.CommonStringValue);
                            // Need Built-In element ids in the native language
                            if (string.Equals(guardianParameter.CommonStringValue, "Solid") || string.Equals(guardianParameter.CommonStringValue, "Plein") ||
                                string.Equals(guardianParameter.CommonStringValue, "Kompakt") || string.Equals(guardianParameter.CommonStringValue, "Sólido"))
                            {
                                guardianParameter.AssociatedElementId = Convert.ToInt32("-3000010");
                            }
                            else if (string.Equals(guardianParameter.CommonStringValue, "Default") || string.Equals(guardianParameter.CommonStringValue, "Par défaut") ||
                                     string.Equals(guardianParameter.CommonStringValue, "Standard") || string.Equals(guardianParameter.CommonStringValue, "Por defecto"))
                            {
                                guardianParameter.AssociatedElementId = Convert.ToInt32("-2");
                            }
                            else if (string.Equals(guardianParameter.CommonStringValue, "None") || string.Equals(guardianParameter.CommonStringValue, "Aucun(e)")
                                || string.Equals(guardianParameter.CommonStringValue, "<none>") || string.Equals(guardianParameter.CommonStringValue, "<Aucun>")
                                || string.Equals(guardianParameter.CommonStringValue, "Keine") || string.Equals(guardianParameter.CommonStringValue, "<Keine Auswahl>")
                                || string.Equals(guardianParameter.CommonStringValue, "Ninguno") || string.Equals(guardianParameter.CommonStringValue, "<ninguno>"))
                            {
                                guardianParameter.AssociatedElementId = Convert.ToInt32("-1");
                            }
                        }
                    }

                }
            }

            SystemFamilyOperations.HandleAssociatedElementNotFound(guardianParam);
        }

        /// <summary>
        /// Returns the document's items that can back a parameter of the given associated kind, or
        /// null for null inputs or unsupported kinds. Arrowhead and linear dimension types are
        /// filtered from the system families by the kind derived from each item's parent name. That
        /// filter is lazy and runs when the caller enumerates it.
        /// </summary>
        public static IEnumerable<IPropertyItem> GetAssociatedPropertyItems(DocumentEntityManagerBase documentEntityManager, GuardianParameter parameter)
        {
            if (documentEntityManager == null || parameter == null)
                return null;

            IEnumerable<IPropertyItem> associatedProperties;
            switch (parameter.AssociatedPropertyTypeEnum)
            {
                case GuardianPropertyKinds.FillPattern:
                    associatedProperties = documentEntityManager?.FillPatterns_All;
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                    associatedProperties = documentEntityManager?.SystemFamilies_All
                                           .Where(x => Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName)
                                                        .Equals(GuardianPropertyKinds.SystemFamilyType_Arrowhead));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    associatedProperties = documentEntityManager?.SystemFamilies_All
                                           .Where(x => Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName)
                                                        .Equals(GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear));
                    break;
                case GuardianPropertyKinds.LinePattern:
                    associatedProperties = documentEntityManager?.LinePatterns_All;
                    break;
                case GuardianPropertyKinds.SharedParameter:
                    associatedProperties = documentEntityManager?.SharedParameter_All;
                    break;
                case GuardianPropertyKinds.ProjectParameter:
                    associatedProperties = documentEntityManager?.ProjectParameter_All;
                    break;
                default:
                    associatedProperties = null;
                    break;
            }

            return associatedProperties;
        }

        /// <summary>
        /// Writes a line style category: the target's existing category when it is found through
        /// the counterpart's document wrapper, otherwise a new category created from the cloud
        /// property. Only a created category's id is returned; for an existing category the
        /// incoming elementId comes back, and both callers pass null.
        /// </summary>
        private static Autodesk.Revit.DB.ElementId CreateOrUpdateProjectCategory(
                                                                Soap.NewDocLoader.Explorer.PropertyExplorerContext context,
                                                                CloudProperty primaryCloudProperty,
                                                                PropertySyncOptions options,
                                                                IPropertyItem syncToProjectPropertyItem,
                                                                Autodesk.Revit.DB.ElementId elementId,
                                                                PropertySaveOptions saveOptions,
                                                                Autodesk.Revit.DB.Document document
                                                                )
        {
            #region Identifying the save action to take
            if (options.TakeSecondary)
            {
                // This is to make sure, if a user suppose imports with match by name, when the uploaded cp is already synced with another project item
                // This will cause update of only content in such cases and will not update the name of the project item
                if (string.Equals(syncToProjectPropertyItem?.SyncCookieGuid, primaryCloudProperty.CloudPropertyGuid) == false)
                {
                    saveOptions.SaveName = saveOptions.SaveContent = false;
                }
            }
            #endregion Identifying the save action to take

            Autodesk.Revit.DB.Category category = syncToProjectPropertyItem?.GetRevitCategory(context.GuardianPropertyManager.SyncDataProvider.CounterpartContext.DocumentEntityManager.DocumentWrapper);
            if (category == null)
            {
                category = LineStylesAdapter.Create(document, primaryCloudProperty);
                elementId = category?.Id;
            }

            // This is to update the category that is pulled.Two statements
            // a. Pulling with Matching the different name and content.
            // b. Pulling from sync panel.
            SyncBehaviorBase.UpdateProjectCategory(document, category, primaryCloudProperty, saveOptions);

            return elementId;
        }

        /// <summary>
        /// Clears every sync field on MainOrAssociatedPropertyItem. resetSyncCounterpart is
        /// forwarded to Set_IsInSync, and resetWithoutSyncCounterpart decides whether the same-name
        /// counterpart link is dropped; both default to true.
        /// </summary>
        public override void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true)
        {
            MainOrAssociatedPropertyItem.Set_IsInSync(null, false, false, false, resetSyncCounterpart);
            MainOrAssociatedPropertyItem.SyncCookieGuid = null;
            MainOrAssociatedPropertyItem.DuplicateCounterpartItems = null;
            if (resetWithoutSyncCounterpart)
            {
                MainOrAssociatedPropertyItem.CounterpartWithSameName = null;
            }
            MainOrAssociatedPropertyItem.IsCounterpartWithSameNameAlsoIdentical = false;
            MainOrAssociatedPropertyItem.SyncAttemptInProcess = false;
            MainOrAssociatedPropertyItem.SyncValidationFailed = false;
            MainOrAssociatedPropertyItem.SyncValidationMessage = null;
            MainOrAssociatedPropertyItem.IsSyncablePopulated = false;
        }

        #region Multiple Property Upload

        /// <summary>
        /// Publishes the properties to Cloud directly (without showing a dialog) provided by the cloud property item.
        /// </summary>
        /// <param name="propertyItemToUpload"></param>
        /// <returns></returns>
        public static async Task<bool> UploadPropertyToCloudAsync(IPropertyItem propertyItemToUpload)
        {
            // Uploads the item's whole representation as a full modification, with no owner
            // window, after adding parameters from later Revit versions. Success means the result
            // lists no failure for the item's GUID, so a null result counts as success. On success
            // the last-modified data comes from the successful changesets; on failure the reason
            // code goes to the item.
            bool transactionSuccessful = false;
            AddOrEditCloudPropertyDetail addOrEditDetail = new AddOrEditCloudPropertyDetail()
            {
                ModifyFull = true,
                CloudProperty = propertyItemToUpload.GuardianPropertyRepresentation
            };

            // Add the parameters of the later revit versions to the property before uploading
            SyncBehaviorBase.AddLaterRevitVersionParameters(propertyItemToUpload.GuardianPropertyRepresentation, propertyItemToUpload.DocumentEntityManager);

            var resultUpload = await UploadPropertyToCloudAsync(propertyItemToUpload, addOrEditDetail, null).ConfigureAwait(false);

            // Holds the failure entry that matches the item's GUID, or null when there is none.
            var hasDataSaved = resultUpload?.FailedPropertyInfokBackingField?.FirstOrDefault(x => x.CloudPropertyGuidProposedOrRead == propertyItemToUpload.GuardianPropertyRepresentation.CloudPropertyGuid);

            if (hasDataSaved == null)
            {
                transactionSuccessful = true;
                if (resultUpload?.CloudPropertyChangesetsSuccesskBackingField?.Any() ?? false)
                {
                    // As we won't be listening for ProjectChanged event, we need to invoke the below explicitly.
                    (propertyItemToUpload as CloudEntity)?.UpdateLastModifiedDateAndByFromChangesets(resultUpload?.CloudPropertyChangesetsSuccesskBackingField?.Select(x => (IChangeset)x)?.ToList());
                }
            }
            else
            {
                (propertyItemToUpload as ISyncable).ProcessValidationIssue(hasDataSaved.ReasonCode);
            }

            return transactionSuccessful;
        }
        #endregion Multiple Property Upload

        #region Published Upload

        /// <summary>
        /// Publishes the property changes of the given item to Cloud.
        /// </summary>
        /// <param name="cpToBeUpdated"></param>
        /// <param name="addOrEditDetail"></param>
        /// <param name="ownerWindow"></param>
        /// <returns></returns>
        public static async Task<CloudPropertyChangeResultV2> UploadPropertyToCloudAsync(IPropertyItem cpToBeUpdated, AddOrEditCloudPropertyDetail addOrEditDetail, Window ownerWindow)
        {
            #region Get Cloud Info
            // The change caption follows the property type; Material, Subcategory, ViewTemplate
            // and any unlisted type leave it empty. The single detail is then sent in one change
            // payload for the session's current workspace.
            string changeType = string.Empty;
            switch (cpToBeUpdated.PropertyType)
            {
                case PropertyType.Material:
                case PropertyType.Subcategory:
                case PropertyType.ViewTemplate:
                    break;
                case PropertyType.FillPattern:
                    changeType = Resources.Guardian_Transaction_FillPatterns;
                    break;
                case PropertyType.LineStyle:
                    changeType = Resources.Guardian_Transaction_LineStyles;
                    break;
                case PropertyType.LinePattern:
                    changeType = Resources.Guardian_Transaction_LinePattern;
                    break;
                case PropertyType.ViewFilter:
                    changeType = Resources.Guardian_Transaction_ViewFilters;
                    break;
                case PropertyType.SharedParameter:
                    changeType = Resources.SharedParameters;
                    break;
                case PropertyType.ProjectParameter:
                    changeType = Resources.ProjectParameters;
                    break;
                case PropertyType.SystemFamily:
                    changeType = Resources.Guardian_Transaction_SystemFamilyTypes;
                    break;
                default:
                    break;
            }
            #endregion Get Cloud Info

            CloudPropertyChangeDataV2 propertyChangeData = new CloudPropertyChangeDataV2
            {
                WorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo().WorkspaceGuid,
                ChangeCaption = changeType,
                AddedOrModifiedCloudProperties = new List<AddOrEditCloudPropertyDetail> { addOrEditDetail }
            };

            var result = await perform_UploadToCloud(propertyChangeData).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Sends several details in one payload, captioned by the given type. A null or empty list
        /// returns null without calling the service, and types without a case leave the caption at
        /// its default.
        /// </summary>
        public static async Task<CloudPropertyChangeResultV2> UploadPropertyToCloudAsync(List<AddOrEditCloudPropertyDetail> addOrEditCloudProperties, PropertyType propertyType)
        {
            CloudPropertyChangeResultV2 resultOperation = null;
            if (addOrEditCloudProperties?.Any() ?? false)
            {
                CloudPropertyChangeDataV2 propertyChangeData = new CloudPropertyChangeDataV2();

                #region Get Cloud Info

                switch (propertyType)
                {
                    case PropertyType.FillPattern:
                        propertyChangeData.ChangeCaption = Resources.Guardian_Transaction_FillPatterns;
                        break;
                    case PropertyType.LinePattern:
                        propertyChangeData.ChangeCaption = Resources.Guardian_Transaction_LinePattern;
                        break;
                    case PropertyType.LineStyle:
                        propertyChangeData.ChangeCaption = Resources.Guardian_Transaction_LineStyles;
                        break;
                    case PropertyType.ViewFilter:
                        propertyChangeData.ChangeCaption = Resources.Guardian_Transaction_ViewFilters;
                        break;
                    case PropertyType.SharedParameter:
                        propertyChangeData.ChangeCaption = Resources.SharedParameters;
                        break;
                    case PropertyType.ProjectParameter:
                        propertyChangeData.ChangeCaption = Resources.ProjectParameters;
                        break;
                    case PropertyType.SystemFamily:
                        propertyChangeData.ChangeCaption = Resources.Guardian_Transaction_SystemFamilyTypes;
                        break;
                    default:
                        break;
                }
                #endregion Get Cloud Info

                propertyChangeData.WorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo().WorkspaceGuid;
                propertyChangeData.AddedOrModifiedCloudProperties = addOrEditCloudProperties;

                resultOperation = await perform_UploadToCloud(propertyChangeData).ConfigureAwait(false);
            }
            return resultOperation;
        }
        #endregion Published Upload
    }
}
