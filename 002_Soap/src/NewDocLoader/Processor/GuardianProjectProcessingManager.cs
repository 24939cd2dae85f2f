/*
 * Runs a cleanup pass over the chosen property items of a Revit document and reports what changed.
 * ProcessCleanup_ENTRYONLY keeps only the valid items that carry work and sets the global
 * processing flag and failure handling. It then calls ProcessCleanupNEW, which fills
 * FamilyWiseUsage before processProcessCleanupDocument runs every step inside one
 * TransactionGroup. FamilyWiseUsage must be set first because CaptureDocumentValueForReassignment
 * enumerates it. Once the flag is cleared, element ids added by changesets recorded while the flag
 * was on are merged into the result.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Analytics;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Models;
using Soap.MessageDialogs;
using Soap.Mapping;
using Soap.NewDocLoader.DocumentLevel;
using MelreNix.Model;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using System.Windows;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Properties;
using Guid = System.Guid;
using Point = Autodesk.Revit.DB.Point;

#endregion

namespace Soap.NewDocLoader.Processor
{
    public partial class GuardianProjectProcessingManager : GuardianProcessingManager
    {
        private static string tempZipFolder;

        /// <summary>
        /// Filled from CaptureDocumentValueForReassignment during processing; it is null when no
        /// pending item is a shared parameter.
        /// </summary>
        public DocumentPropertyValueStore DocumentPropertyValueStore { get; set; }

        /// <summary>
        /// Assigned by ProcessCleanupNEW before the document steps run;
        /// CaptureDocumentValueForReassignment reads it, so it must be set by then.
        /// </summary>
        private IEnumerable<FamilyInfoAndUsageLevel> FamilyWiseUsage
        {
            get;
            set;
        }

        /// <summary>
        /// The as-cast yields null when the context holds a different kind of entity manager.
        /// </summary>
        RevitDocumentEntityManager RevitDocumentEntityManager => ProcessingContext.DocumentEntityManager as RevitDocumentEntityManager;

        /// <summary>
        /// Starts as an empty list, so it can be added to without a null check.
        /// </summary>
        public List<Tuple<PropertyIdentifier, string>> NewlyAddFamilyTypesDuringProcessing { get; set; } = new List<Tuple<PropertyIdentifier, string>>();

        #region Constructor

        public GuardianProjectProcessingManager(PropertyProcessingContext context) : base(context)
        {
        }

        #endregion

        /// <summary>
        /// The flag and failure handling are undone in finally, so they are reset even when
        /// processing throws; in that case the exception is logged and rethrown, and added elements
        /// are not collected.
        /// </summary>
        public override ProcessingResult ProcessCleanup_ENTRYONLY(ProcessingOptions processingOptions, IEnumerable<IPropertyItem> entitiesToProcess, bool showProgressbar = false, Window ownerWindow = null)
        {
            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();

            // ToList fixes the filtered set, so later steps do not rerun the validity checks.
            EntitiesWrappersToProcess = entitiesToProcess.Where(x=>x.EnsureIsValidItem() && x.HasProcessingPayload).Select(x => new ProcessingItemWrapper(x)).ToList();

            Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP = true;

            // A null document passes a null application here and again when unregistering.
            FailureUtils.RegisterForFailureHandling(document?.Application);

            ProcessingResult processingResult = null;
            // The same tracker entry ties the enter, error and exit log lines together; the
            // lambdas build each message only when logging is enabled.
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ProcessCleanup()",()=>ot);
            try
            {
                processingResult = ProcessCleanupNEW(processingOptions, showProgressbar, ownerWindow);                
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(()=>"Unhandled Error: " + ex.AllDetails(), ()=>ot);
                throw;
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - ProcessCleanup()", () => ot);
                Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP = false;
                FailureUtils.UnregisterForFailureHandling(document?.Application);
            }



            // This runs after the flag is cleared; the result is non-null here because the
            // document step always returns an object unless it throws.
            AcquireAddedElementsFromTrasactionsDuringProcessing(document, processingResult);

            return processingResult;
        }

        /// <summary>
        /// Collects ids of elements added by buffered changesets that were raised while processing
        /// was on and not yet assimilated; the list is created lazily and kept distinct, so added
        /// records with ids 5, 5 and null yield [5].
        /// </summary>
        private void AcquireAddedElementsFromTrasactionsDuringProcessing(Document document, ProcessingResult processingResult)
        {
            var docCookie = MappingHelper.GetSoapDocumentCookie(document);
            var changeits = AnalyticsBuffer.Instance.GetBufferredChangests(docCookie, false, false)
                ?.Where(x => x.IsTriggeredWhileGuardianProcessingIsOn && !x.IsAssimilationDone);
            // A null changeset buffer, caught by the null-conditional above, and an empty one both
            // leave the result untouched.
            if(changeits !=null && changeits.Any())
            {
                foreach (var changset in changeits)
                {
                    foreach(var change in changset.ChangeRecords.Where(x=>x.IsChangeTypeAdded))
                    {
                        // A null id becomes -1, so records with no id or an id of -1 are both
                        // skipped.
                        if ((change.RevitElementId ?? -1) != -1)
                        {
                            var id = new ElementId(change.RevitElementId.Value);
                            if (processingResult.AddedItemIds == null)
                            {
                                processingResult.AddedItemIds = new List<ElementId>();
                            }

                            if (!processingResult.AddedItemIds.Contains(id))
                            {
                                processingResult.AddedItemIds.Add(id);
                            }
                        }
                    }
                }
            }
        }

        private ProcessingResult ProcessCleanupNEW(ProcessingOptions processingOptions, bool showProgressbar = false, Window ownerWindow = null)
        {
            var document = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();

            // All property items are used only for an incoming invocation that asked to update or
            // export all files; otherwise the option is forced false on the caller's options
            // object, so later steps see false too.
            if (ProcessingContext.InvocationContext.IsIncomingContext && processingOptions.UpdateOrExportAllFiles)
            {
                FamilyWiseUsage = ProcessingContext.ElementRelationStore.GetFamiliesForMappedEntities(document, DocumentEntityManager, DocumentEntityManager.GetAllPropertyItems(true), true);
            }
            else
            {
                processingOptions.UpdateOrExportAllFiles = false;
                FamilyWiseUsage = ProcessingContext.ElementRelationStore.GetFamiliesForMappedEntities(document, DocumentEntityManager, GetPendingPropertyItems(), true);
            }

            //Processing Begin:
            //01. First Process Document:    
            var processingResult = processProcessCleanupDocument(processingOptions, showProgressbar, ownerWindow);

            // The warning appears only after a successful run with family updates enabled and at
            // least one family left not updated.
            if (processingResult.ProcessingSuccessful)
            {
                if (processingOptions.UpdateFamilyFiles)
                {
                    if (processingResult.FamiliesNotUpdated?.Count > 0)
                    {
                        var text = Resources.ContentLoader_View_SomeFamiliesCouldNotBeUpdated;
                        // Each family is listed once on its own tab-indented line, so
                        // ["A","B","A"] becomes "\tA", newline, "\tB".
                        var nonupdateList = processingResult.FamiliesNotUpdated.Distinct();
                        MessageDialog.ShowOKDialog(
                            string.Format(text, "\t" + string.Join(Environment.NewLine + "\t", nonupdateList)),
                            MessageDialogStyle.Warning);
                    }
                }
            }

            return processingResult;
        }

        /// <summary>
        /// Processes the document in one transaction group: change records first, then namesake
        /// cleanup, renames, family merges, family and family-dependent cleanup, family-independent
        /// cleanup and finally the update or export of the edited families. The group is kept
        /// only when every step committed; otherwise, or on an exception, it is rolled back.
        /// </summary>
        private ProcessingResult processProcessCleanupDocument(ProcessingOptions processingOptions, bool showProgressbar, Window ownerWindow)
        {
            var processingResult = new ProcessingResult();
            // Returns an empty result when the wrapper list is null or empty.
            if (!EntitiesWrappersToProcess?.Any() ?? true)
            {
                return processingResult;
            }

            var document = DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            // A progress helper from the options takes priority; a new dual-bar dialog is created
            // only when there is none and a progress bar was requested.
            ProgressHelper = processingOptions.ProgressHelper;
            if (ProgressHelper == null && showProgressbar)
            {
                ProgressHelper = ProgressDialogs.ProgressViewHelper.SetupNewProgressDialog(ownerWindow, Resources.LoadIntersepterManager_Progressbar_Title, Resources.Common_Initializing_Cleanup, 100);
                ProgressHelper.ProgressViewModel.ShowDoubleProgressBar = true;
            }

            var documentCookieGuid = MappingHelper.GetSoapDocumentCookie(document);
            // These lists collect families across the rename, mapping and cleanup steps, and
            // UpdateOrExportSharedOrRemainingFamilies uses them at the end.
            var familiesEdited = new List<Tuple<string, bool>>();
            var familiesToBeSaved = new List<Tuple<string, bool>>();
            var propertyItems = EntitiesWrappersToProcess.Select(x => x.PropertyItem).ToList();

            using (var transactionGroup = new TransactionGroup(document, processingOptions.TransactionGroupName))
            {
                // Start is called before the try block, so a failure to start is not rolled back
                // here.
                transactionGroup.Start();
                try
                {
                    // Change records are ensured and the map state refreshed before any values are
                    // captured or edited.
                    DocumentEntityManager.EnsureChangeRecords(propertyItems);
                    UpdateEntitiesForChangeRecordAndMapState(true);

                    // Items whose data object is not a SharedParameterElement give null and are
                    // dropped, leaving only real GUID strings.
                    var sourceSharedParameterGuids = GetPendingPropertyItems(PropertyType.SharedParameter)
                        .Select(x => (x.GetDataObject() as SharedParameterElement)?.GuidValue.ToString()).Where(x => x != null).ToList();
                    // Values are captured before any step edits the document, so they can be
                    // reassigned afterwards.
                    DocumentPropertyValueStore = CaptureDocumentValueForReassignment(document, GetPendingPropertyItems(), sourceSharedParameterGuids);

                    if (processingOptions.CleanupNamesakes)
                    {
                        processingResult.WasDocumentEdited |= CleanupNamesakes2(processingOptions, document, ownerWindow);
                    }

                    // Each step runs whether or not an earlier one committed: edits are OR-ed and
                    // commits AND-ed, so commits of true, false, true, true, true give false and
                    // roll back.
                    bool allCommitted = true;
                    processingResult.WasDocumentEdited |= ProcessFamiliesForRenamePossibility(processingOptions, familiesEdited, out bool committed, processingResult);
                    allCommitted &= committed;
                    processingResult.WasDocumentEdited |= ProcessPropertiesForRenamePossibility(processingOptions, out committed, processingResult);
                    allCommitted &= committed;
                    processingResult.WasDocumentEdited |= ProcessFamilyMappings(processingOptions, documentCookieGuid, familiesEdited, familiesToBeSaved, out committed, processingResult);
                    allCommitted &= committed;
                    processingResult.WasDocumentEdited |= ProcessFamiliesAndFamilyDependentCleanup(processingOptions, documentCookieGuid, familiesEdited, familiesToBeSaved, out committed, processingResult);
                    allCommitted &= committed;
                    processingResult.WasDocumentEdited |= ProcessFamilyIndependentCleanup(out committed, processingResult);
                    allCommitted &= committed;

                    if (allCommitted)
                    {
                        // Family export and post-processing of change records run inside the
                        // group, and only when every step committed.
                        UpdateOrExportSharedOrRemainingFamilies(processingOptions, familiesEdited, familiesToBeSaved, processingResult);
                        UpdateEntitiesForChangeRecordPostProcessing(propertyItems);
                        // Assimilate merges the group's transactions into a single undo entry.
                        transactionGroup.Assimilate();
                    }
                    else
                    {
                        transactionGroup.RollBack();
                    }

                    // The progress dialog is marked finished even when the group was rolled back;
                    // CommittedSuccessfully tells the two cases apart.
                    processingResult.CommittedSuccessfully = allCommitted;
                    ProgressHelper?.ProgressViewModel.SetProcessSuccessFullyFinished();
                }
                catch
                {
                    // On an exception the whole group is rolled back and progress shown as
                    // cancelled before rethrowing.
                    transactionGroup.RollBack();
                    ProgressHelper?.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    throw;
                }
            }

            // Duplicates are filtered only after the transaction group is disposed.
            processingResult.FilterAllForDistincts();
            return processingResult;
        }

        /// <summary>
        /// Returns null unless some item is a shared parameter; otherwise returns the main document
        /// values with one nested store per family that uses a valid shared parameter relation.
        /// </summary>
        private DocumentPropertyValueStore CaptureDocumentValueForReassignment(Autodesk.Revit.DB.Document document,
            IEnumerable<IPropertyItem> propertyItems, List<string> sourceSharedParameterGuidList)
        {
            if (propertyItems != null)
            {
                if (propertyItems.Any(x => x.PropertyType == PropertyType.SharedParameter))
                {
                    SetProgress(null, Resources.GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_active_document, 5);
                    var mainDocumentPropertyValues = CaptureMainDocumentValues(document, propertyItems);

                    var nestedPropertyValues = new List<DocumentPropertyValueStore>();
                    SetProgress(null, Resources.GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_families, 15, 100, string.Empty, 0, 100);
                    // A family is kept only if one of its used values has a valid relation entry
                    // pointing at a shared parameter.
                    var listFamilyUsages = FamilyWiseUsage.Where(x => ElementRelationStore.GetAllUsedValuesByConsumingElement_Query(document, x.FamilyRelationOverview.ElementInfo).Any(y =>
                    RelationDetail.filterForValidEntries(y.RelationDetail) && y.RelatedElementInfo.PropertyType == PropertyType.SharedParameter)).Select(x => x.FamilyRelationOverview);
                    // The count and counter drive the second progress bar; the third of 8 families
                    // shows 2 of 8.
                    int count = listFamilyUsages.Count();
                    int cnt = 0;
                    foreach (var uses in listFamilyUsages)
                    {
                        SetProgress(null, Resources.GuardianProjectProcessingManager_Gathering_shared_parameter_usage_in_families, 15, 100, uses.ElementInfo.DataCaption, cnt, count);
                        // The element is cast with as, so a non-family element passes null.
                        var nestedPropValue = DocumentPropertyValueStore.CreateRootFamilyInfo(document, uses.ElementInfo.RevitObject.Element as Family, sourceSharedParameterGuidList);
                        
                        // Null or empty nested stores are left out.
                        if (nestedPropValue != null && !nestedPropValue.IsEmpty())
                        {
                            nestedPropertyValues.Add(nestedPropValue);
                        }

                        cnt++;
                    }

                    // The nested list is attached even when it is empty.
                    mainDocumentPropertyValues.NesetedFamilyValueStoreList = nestedPropertyValues;

                    return mainDocumentPropertyValues;
                }
            }

            return null;
        }

        /// <summary>
        /// Passes this manager and the relation store to the value store factory.
        /// </summary>
        private DocumentPropertyValueStore CaptureMainDocumentValues(Autodesk.Revit.DB.Document mainDocument, IEnumerable<IPropertyItem> propertyItems)
        {

            return DocumentPropertyValueStore.CreateMainDocumentValueInfo(mainDocument, ElementRelationStore,
                propertyItems, this);
        }

    }
}
