/*
 * Runs a processing pass over property items for either a project or a cloud document, then brings
 * the in-memory model back in line with whatever the pass changed. Both public entry points create
 * their own processing manager around this context and may start an asynchronous mapping save
 * first. They run the cleanup inside a try, and in the finally they wait for the save and merge
 * buffered mappings before housekeeping starts. Housekeeping turns vanished modified items into
 * deletions and pulls in orphaned dependencies of deleted external families. It then refreshes
 * duplicate sets, moves relation usages to current destinations, invalidates or removes items in
 * the entity manager, bags newly added elements and recounts external-family usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.MessageDialogs;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.NewDocLoader.Processor
{
    /// <summary>
    /// Shared state for one processing run; ProcessingManager is replaced on every Process_ call,
    /// and DocumentEntityManager must be non-null whenever a run commits document edits, because
    /// housekeeping dereferences it without a check.
    /// </summary>
    public class PropertyProcessingContext
    {
        public InvocationContext InvocationContext { get; set; }
        public GuardianContext GuardianContext { get; set; }
        public ElementRelationInfoStore ElementRelationStore { get; set; }

        public DocumentEntityManagerBase DocumentEntityManager { get; set; }
        public GuardianProcessingManager ProcessingManager { get; set; }
        public GuardianPropertyManager GuardianPropertyManager { get; set; }

        /// <summary>
        /// Project entry point; gpm may be null, which skips pre-processing, the mapping save and
        /// the gpm-dependent housekeeping steps, and handleUserMessages gates the family-update
        /// warning.
        /// </summary>
        public ProcessingResult Process_ProjectProperties(ProcessingOptions processingOptions, GuardianPropertyManager gpm,
            IEnumerable<IPropertyItem> entitiesToProcess, bool showProgressbar = false, Window ownerWindow = null,
            bool handleUserMessages = true)
        {
            ConfiguredTaskAwaitable? saveMappingTask = null;

            GuardianProcessingManager pm;

            // The manager is built around this context so it can reach the shared stores, and it
            // is kept in ProcessingManager as well as in a local.
            ProcessingManager = pm = new GuardianProjectProcessingManager(this);

            // Runs only when gpm and its invocation context exist and the context asks for it;
            // each item with a change record gets InOriginalScope set to its IsMapped flag, so
            // every unmapped item is marked out of scope.
            if (gpm?.InvocationContext?.Should_PreProcessing_MarkChangeRecOfAllUnmappedAsOutofScope() == true)
            {
                var pis = gpm.DEM.GetAllPropertyItems();
                pis?.ToList().ForEach(x =>
                {
                    if (x.ChangeRecord != null) x.ChangeRecord.InOriginalScope = x.IsMapped;
                });
            }

            //if protuct is not marked as no source expected then we remove mappings referencing itself 
            //in the current doc: which is the dest of the product.
            var intraDuplicateMappedList =
                entitiesToProcess.Where(x => x.IsMapped && x.MappingContainer.MappingInfo.IsSourceAndDestSame()).ToList();
            // When any self-referencing mapping was removed, the list is narrowed to items that
            // still have a processing payload, so items whose only work was that mapping drop out
            // of the run.
            if (intraDuplicateMappedList != null && intraDuplicateMappedList.Any())
            {
                intraDuplicateMappedList.ForEach(x => x.RemoveMapping(false, false, false));
                entitiesToProcess = entitiesToProcess.Where(x => x.HasProcessingPayload).ToList();
            }

            // The save starts before processing and runs alongside it; ConfigureAwait(false) keeps
            // its continuations off the captured context, which the blocking wait in the finally
            // would otherwise hold.
            if (processingOptions.SaveMappings && gpm != null)
                saveMappingTask = gpm.SaveMappingAsync().ConfigureAwait(false);

            ProcessingResult result = null;

            try
            {

                result = pm.ProcessCleanup_ENTRYONLY(processingOptions, entitiesToProcess, showProgressbar, ownerWindow);


                // Collapses repeated entries in the result lists before the result is handed on.
                result.FilterAllForDistincts();

            }
            finally
            {
                // Being in the finally, the save is awaited and buffered mappings merged even when
                // processing throws; the exception still propagates and housekeeping is then
                // skipped.
                if (gpm != null && saveMappingTask != null)
                {
                    // Blocks until the save completes, so a faulted save surfaces here, and the
                    // merge below never runs before the save has finished.
                    saveMappingTask.Value.GetAwaiter().GetResult();
                    gpm.SessionMappingSet.MergeBufferredMappings();
                }
            }

            // Does real work only when the result committed and edited the document; otherwise the
            // result is returned untouched.
            PostProcessingHouseKeeping(result, gpm, processingOptions, handleUserMessages, saveMappingTask);
            return result;
        }

        #region //Cloud
        /// <summary>
        /// Cloud counterpart of the project entry: it does no change-record scope reset and no
        /// self-mapping removal, and it always lets housekeeping show user messages.
        /// </summary>
        public ProcessingResult Process_CloudProperties(ProcessingOptions processingOptions, GuardianPropertyManager gpm,
            IEnumerable<IPropertyItem> entitiesToProcess, bool showProgressbar = false, Window ownerWindow = null)
        {
            ConfiguredTaskAwaitable? saveMappingTask = null;

            GuardianProcessingManager pm;

            ProcessingManager = pm = new GuardianCloudProcessingManager(this);


            if (processingOptions.SaveMappings && gpm != null)
                saveMappingTask = gpm.SaveMappingAsync().ConfigureAwait(false);


            ProcessingResult result = null;

            try
            {

                result = pm.ProcessCleanup_ENTRYONLY(processingOptions, entitiesToProcess, showProgressbar, ownerWindow);


                result.FilterAllForDistincts();

            }
            finally
            {
                if (gpm != null && saveMappingTask != null)
                {
                    saveMappingTask.Value.GetAwaiter().GetResult();
                    gpm.SessionMappingSet.MergeBufferredMappings();
                }
            }

            PostProcessingHouseKeeping(result, gpm, processingOptions, true, saveMappingTask);


            return result;
            
        }



        #endregion


        /// <summary>
        /// Reconciles the entity manager, mappings, duplicates and relation usages with a
        /// committed, document-editing result; the order matters, since deletions are settled
        /// before change records, mapping removal and entity invalidation use the lists.
        /// </summary>
        private void PostProcessingHouseKeeping(ProcessingResult processingResult, GuardianPropertyManager gpm,
            ProcessingOptions processingOptions, bool handleUserMessages,
            ConfiguredTaskAwaitable? saveMappingTask)
        {
            if (processingResult != null && processingResult.CommittedSuccessfully && processingResult.WasDocumentEdited)
            {
                //updating selected destinations 
                var modifiedIds = new List<IPropertyItem>();
                // Collects bagged items whose element is among the result's destinations, matching
                // integer element ids for project managers and cloud property guids for cloud
                // managers; any other manager type leaves the list empty.
                if (gpm is GuardianProjectPropertyManager)
                    modifiedIds = DocumentEntityManager.GetAllPropertyItems(false)
                        .Where(x => processingResult.AllDestinationIdList.Contains(x.UPI.ElementIdWrapper.ElementIdInt))
                        .ToList();
                else if (gpm is GuardianCloudPropertyManager)
                    modifiedIds = DocumentEntityManager.GetAllPropertyItems(false)
                        .Where(x => processingResult.AllDestinationIdStringList
                            .Contains(x.UPI.ElementIdWrapper.CloudPropertyGuid)).ToList();


                //Processing Deleted and Modified
                var newCreatedDeleted = new List<IPropertyItem>(); //Newly created then deleted
                var deltaPropertyList = new List<IPropertyItem>();

                // A modified item counts as created-then-deleted when its category is no longer a
                // valid object, or, with no category, when EnsureIsValidItem fails; such items
                // leave ModifiedItems and join DeletedItems, e.g. Modified [A, B] with A invalid
                // ends as Modified [B], Deleted [A].
                foreach (var ipi in processingResult.ModifiedItems)
                {
                    if (ipi.UniversalPropertyInfo.Category != null)
                    {
                        if (!ipi.UniversalPropertyInfo.Category.IsValidObject())
                            newCreatedDeleted.Add(ipi);
                    }
                    else if (!ipi.EnsureIsValidItem())
                        newCreatedDeleted.Add(ipi);
                }

                //remove all delete items that currently in modified list
                processingResult.ModifiedItems
                    .Where(x => processingResult.DeletedItems.Contains(x))
                    .ToList()
                    .ForEach(x => processingResult.ModifiedItems.Remove(x));


                // now we add the previously moved ones to the deletion set
                processingResult.DeletedItems.AddRange(newCreatedDeleted);
                //move the previously added ones in the modified list to the deletion set
                newCreatedDeleted.ForEach(x => processingResult.ModifiedItems.Remove(x));


                //adding dependenceis of external families to deletion list

                var deletedExternalFamilies = processingResult.DeletedItems
                    .Where(x => x.PropertyType == PropertyType.ExternalFamily && !x.UPI.IsFamilySymbol).ToList();

                // Dependencies of deleted non-symbol external families that no longer validate are
                // also treated as deleted, which can repeat entries and is why the lists are made
                // distinct again afterwards.
                processingResult.DeletedItems.AddRange(
                    deletedExternalFamilies.Where(x => x.Dependencies.Any())
                        .SelectMany(x => x.Dependencies.Select(y => y as IPropertyItem).WhereNN()
                            .Where(y => !y.EnsureIsValidItem())));

                processingResult.FilterAllForDistincts();


                // Cloud documents also drop the deleted items' property guids from the cloud
                // document, if one is available.
                if (gpm is GuardianCloudPropertyManager)
                {
                    gpm.MainDocumentWrapper.GetCloudDocument()?.RemoveProperties(processingResult.DeletedItems
                        .Select(x => x.UPI.ElementIdWrapper.CloudPropertyGuid).ToList());
                }
                // Ensures change records exist for every deleted and modified item before their
                // mappings and payloads are cleared.
                gpm?.DEM?.EnsureChangeRecords(processingResult.DeletedItems.Union(processingResult.ModifiedItems));


                //loading new changes from the source document in and overidding mappings 
                //  if currecrly exists in the the side bars. 

                TransferScanResultsFromSourceToDest(processingResult.ModifiedItems, DocumentEntityManager as RevitDocumentEntityManager, null, gpm?.DocumentLevelElementRelationStore);

                // Duplicate sets are refreshed while modified items still hold their duplicate
                // references and before entities are invalidated.
                RefreshDuplicateCollection(processingResult, gpm);

                //We need to refer to a null parant in order to make the active mapping todo sequence null
                //Since null propefrty will either be deleted or created?
                processingResult.ModifiedItems.ForEach(x => x.RemoveMapping(true, false, false));
                // Together with the mapping removal above, this leaves modified items with no
                // pending work for a later run.
                processingResult.ModifiedItems.ForEach(x => x.AdditionalProcessingPayload = null);

                // These invalidations use false; the same lists are invalidated again with true
                // once added elements have been bagged and deleted items' usages transferred.
                DocumentEntityManager.HandlePropertyUPIInvalidated(processingResult.ModifiedItems, false);
                DocumentEntityManager.HandlePropertyUPIInvalidated(modifiedIds, false);
                DocumentEntityManager.HandlePropertiesRemoved(processingResult.DeletedItems, false);
                gpm?.HandleEntityMappingChanged(null);

                var addedPropertyItems = new List<IPropertyItem>();
                // New element ids become property items only when the main document wrapper yields
                // a Revit document; ids for which AddEntityToBag returns null are skipped.
                if (processingResult.AddedItemIds?.Any() == true)
                {
                    if (gpm?.MainDocumentWrapper?.GetRevitDocument() != null)
                    {
                        //we are not passing the docIds and the idWrappers are defaulting to the parent
                        // meaning we will get the set of props only from the parent
                        foreach (var mid in processingResult.AddedItemIds)
                        {
                            var pi = gpm.Context.DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(mid), true);
                            if (pi != null)
                            {
                                addedPropertyItems.Add(pi);
                            }
                        }

                    }
                }

                // Deleted items still carry their mappings, so their relation usages can be moved
                // to the current destination items; modified items already lost theirs.
                TransferScanResultsFromSourceToDest(processingResult.DeletedItems, DocumentEntityManager as RevitDocumentEntityManager, null, gpm?.DocumentLevelElementRelationStore);
                DocumentEntityManager.HandlePropertyUPIInvalidated(processingResult.ModifiedItems, true);
                DocumentEntityManager.HandlePropertyUPIInvalidated(modifiedIds, true);
                gpm?.RemoveElementsFromRelationshipCache(processingResult.DeletedItems);


                //set all external families that the property is against adjustt the comulative count
                //of all their children as done above... then we can refresh the external family grouo item to 
                //properlu adjust the children objects external doc count....
                addedPropertyItems.Where(x => x.PropertyType == PropertyType.ExternalFamily && x.UPI != null && !x.UPI.IsFamilySymbol)
                    .ToList().ForEach(x => x.AggregateChildrenPropertyUsageCount());

                // Usage counts are re-aggregated for non-symbol external families in the added,
                // destination and modified lists, each list handled on its own.
                modifiedIds
                    .Where(x => x.PropertyType == PropertyType.ExternalFamily && x.UPI != null && !x.UPI.IsFamilySymbol)
                    .ToList().ForEach(x => x.AggregateChildrenPropertyUsageCount());

                processingResult.ModifiedItems.Where(x =>
                        x.PropertyType == PropertyType.ExternalFamily && x.UPI != null && !x.UPI.IsFamilySymbol)
                    .ToList().ForEach(x => x.AggregateChildrenPropertyUsageCount());



                // Clears the cached family wrapper on modified items so it is not reused after the
                // edit.
                processingResult.ModifiedItems.WhereNN().ToList().ForEach(x => x.RevitFamilyWrapper = null);

                var extPropsWithDpepencies =
                    addedPropertyItems.Where(x => x.PropertyType == PropertyType.ExternalFamily).ToList();
                if (extPropsWithDpepencies.Any())
                {

                    var fgpi = extPropsWithDpepencies?.FirstOrDefault();
                    // The external families group is looked up under the property tree root
                    // reached from the first added external family; without it, no items are
                    // marked.
                    var ugpi = fgpi?.GPM?.PropertyTreeRoot?.Dependencies?.FirstOrDefault(x => x is SoapExternalFamiliesGroupItem) as SoapExternalFamiliesGroupItem;

                    if (ugpi != null)
                    {
                        var externalProperties = ugpi.MarkItemsForHardUse(extPropsWithDpepencies);
                        var eps = externalProperties?.ToList();
                    }

                    // Each added external family raises an IsHardUsed change, whether or not the
                    // group was found.
                    extPropsWithDpepencies?.ForEach(x => x?.RefreshProperty("IsHardUsed"));
                }

                // Warns only when messages are handled and family files were to be updated; names
                // are made distinct and each goes on its own tab-indented line, e.g. [A, B, A]
                // gives "\tA", newline, "\tB".
                if (handleUserMessages && processingOptions.UpdateFamilyFiles)
                {
                    if (processingResult.FamiliesNotUpdated?.Count > 0)
                    {
                        var listFamNames = processingResult.FamiliesNotUpdated.Distinct();

                        MessageDialog.ShowOKDialog(
                            string.Format(Resources.ContentLoader_View_SomeFamiliesCouldNotBeUpdated, "\t" + string.Join(Environment.NewLine + "\t", listFamNames)),
                            MessageDialogStyle.Warning
                        );
                    }
                }

            }
        }

        /// <summary>
        /// Runs only when the invocation context asks for re-evaluation; deleted items are removed
        /// from everyone's duplicate sets, then modified items and their duplicates are rescanned
        /// for suggestions.
        /// </summary>
        private void RefreshDuplicateCollection(ProcessingResult processingResult, GuardianPropertyManager gpm)
        {
            if (gpm != null && gpm.InvocationContext.Should_OnPostProcessing_ReevaluateDuplicate())
            {
                if (processingResult?.DeletedItems?.Any() == true)
                {
                    foreach (var deletedItem in processingResult.DeletedItems)
                    {
                        RemoveItemFromAllEntityDuplicateSet(deletedItem, gpm);
                    }
                }


                if (processingResult?.ModifiedItems?.Any() == true)
                {
                    
                    // A copy is grown so the list being enumerated is not modified during the
                    // loop.
                    var modItemsClone = processingResult.ModifiedItems.ToList();

                    foreach (var mi in processingResult.ModifiedItems)
                    {
                        if (mi.DuplicatePropertyItemSet?.DuplicatePropertyItemReferences?.Any() == true)
                        {
                            foreach (var dupItem in mi.DuplicatePropertyItemSet.DuplicatePropertyItemReferences)
                            {
                                modItemsClone.Add(dupItem);
                            }
                        }
                    }

                    // Each item is scanned once; e.g. modified [A] with duplicates [B, C] and
                    // modified [B] with duplicate [A] gives [A, B, C].
                    modItemsClone = modItemsClone.Distinct().ToList();

                    if (modItemsClone.Any())
                    {
                        gpm.ScanForSuggestionsInline(gpm.UISettings, gpm.DuplicateProcessedCollection,
                            modItemsClone, null);
                    }
                }
            }
        }

        //update any other item that may have been marked as a suggestion before 
        private void RemoveItemFromAllEntityDuplicateSet(IPropertyItem deletedItem, GuardianPropertyManager gpm)
        {
            if (gpm != null)
            {
                var deletedItemConcreteId = deletedItem.UPI.ElementIdWrapper.GetConcreteId();

                // Finds every other mappable entity whose duplicate set references the deleted
                // item's concrete id; entities with no UPI or id wrapper are excluded, since the
                // null-propagated comparison is then not false.
                var dupSetItems = gpm.GetAllMappablePropertyTypeEntitites()
                    .Where(x => x.UPI?.ElementIdWrapper?.GetConcreteId().Equals(deletedItemConcreteId) == false
                    && x.DuplicatePropertyItemSet?.DuplicatePropertyItemReferences?.Any(y => y.UPI.ElementIdWrapper.GetConcreteId().Equals(deletedItemConcreteId)) == true)
                    .ToList();
                
                foreach (var item in dupSetItems)
                {
                    // Drops both the item's own id and the deleted id from its duplicate ids; a
                    // null list stays null here.
                    item.DuplicateElementIds = item.DuplicateElementIds?.Where(x => !x.GetConcreteId().Equals(item.UPI.ElementIdWrapper.GetConcreteId())
                                                                                     && !x.GetConcreteId().Equals(deletedItemConcreteId)).ToList();
                    item.DuplicatePropertyItemSet.RemoveReferenceWithConcreteId(deletedItemConcreteId);

                    //For a tidy we remove the corresponding item from the other sets
                    if (item.DuplicateElementIds == null)
                    {
                        // A null duplicate id list is rebuilt from the remaining references,
                        // leaving out the item's own id.
                        item.DuplicateElementIds = item.DuplicatePropertyItemSet?.DuplicatePropertyItemReferences?
                            .Select(x => x.UPI.ElementIdWrapper)?.Where(x => x.GetConcreteId().Equals(item.UPI.ElementIdWrapper.GetConcreteId()) == false)?.ToList<IPropertyIdWrapper>();
                    }


                    // Raises change notifications so bound views pick up the reduced duplicate
                    // set.
                    item.RefreshProperty("DuplicateCounterpartItems");
                    item.RefreshProperty("DuplicateElementIds");
                }
            }

        }


        /// <summary>
        /// Moves relation usages from each mapped, non-cleanup item's cached relation to a freshly
        /// built relation for its destination; the explicit store takes precedence over the one
        /// from gpm, and nothing happens without an entity manager and a store.
        /// </summary>
        public void TransferScanResultsFromSourceToDest(IEnumerable<IPropertyItem> entityList, RevitDocumentEntityManager dem, GuardianPropertyManager gpm, ElementRelationInfoStore elementRelationStore)
        {
            //loading new changes from the source document in and overidding mappings 
            //  if currecrly exists in the the side bars. 
            var elStore = elementRelationStore ?? gpm?.DocumentLevelElementRelationStore;
            if (dem != null && elStore != null)
            {
                var v = entityList.Where(x => x.IsMapped && !x.IsCleanupMapping);
                var modifiedActualMappedItems = v.ToList();
                if (modifiedActualMappedItems != null && modifiedActualMappedItems.Any())
                {
                    foreach (var item in modifiedActualMappedItems)
                    {
                        var destPI = item.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier;
                        //for the current destination. get the updated element
                        if (destPI != null)
                        {
                            // The destination is the entity-manager item whose identifier is
                            // conceptually equal to the mapping's destination identifier; items
                            // with no match are skipped.
                            var modItm = dem.GetAllPropertyItems().FirstOrDefault(x =>
                                x.UPI.AsPropertyIdentifier().AreConceptuallyEqual(destPI));
                            if (modItm != null)
                            {
                                // The old relation is matched by the item's own element id, and
                                // the new one is built from the destination's data object with a
                                // caption; usages move only when both exist.
                                var oldRel = elStore.CachedElementInfo.FirstOrDefault(x => x.RevitObject?.DerivedId == item.UPI.ElementIdWrapper.ElementId);
                                var newRel = RelatedElementInfo.Create(dem.RevitDocument, modItm.GetDataObject(),
                                    determineCaption: true, item.PropertyType);

                                if (oldRel != null && newRel != null)
                                {
                                    elStore.TransferUsages(oldRel, newRel);
                                }
                            }
                        }
                    }
                }
            }


        }
    }
}
