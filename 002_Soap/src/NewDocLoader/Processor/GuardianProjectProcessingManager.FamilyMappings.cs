/*
 * Applies pending mapping edits to a Revit project document and cleans up the families those edits
 * touch. ProcessFamilyMappings groups pending external-family mappings by destination family name
 * and merges each group into its destination. It stops at the first merge that fails to commit.
 * ProcessFamiliesAndFamilyDependentCleanup walks the families in FamilyWiseUsage in two passes,
 * split by RevitUtils.IsSharedFamily, and decides per family whether to edit it and whether to
 * queue it in familiesToBeSaved. It then runs the per-type mappings inside one Revit transaction
 * and ends with non-mapping cleanup. Both methods report through the shared ProcessingResult and
 * an out flag that tells whether their commit went through.
 */
using Microsoft.AspNet.SignalR.Client.Http;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Collections.Concurrent;
using Soap.GuardianPropertyContract;
using Soap.RevitKnowledgebase;
using System;
using Soap.Analytics;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Soap.LoadIntersepter;
using Soap.Models;
using MelreNix.Model;
using System.ComponentModel;
using System.Windows;
using Soap.Utils;
using Soap.Properties;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.NewDocLoader.Processor;
using System.Windows.Documents;
using System.Windows.Threading;
using Microsoft.ApplicationInsights;
using Soap.NewDocLoader.DocumentLevel;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using Windows.UI.Notifications;
using Control = System.Windows.Controls.Control;
using ToolTip = System.Windows.Controls.ToolTip;
using System.IO.Compression;


using Autodesk.Revit.ApplicationServices;
using System.Text.Json;
using ElementId = Autodesk.Revit.DB.ElementId;


namespace Soap.NewDocLoader.Processor
{
    public partial class GuardianProjectProcessingManager : GuardianProcessingManager
    {
        /// <summary>
        /// Merges source families into their mapped destination families, one destination name at a
        /// time. The return value comes from processingResult.WasDocumentEdited, so anything the
        /// passed-in result already held also counts as an edit.
        /// </summary>
        private bool ProcessFamilyMappings(ProcessingOptions processingOptions, string documentCookieGuid, List<Tuple<string, bool>> familiesEdited, List<Tuple<string, bool>> familiesToBeSaved, out bool commitSucceeded, ProcessingResult processingResult)
        {
            #region Mappings for Families
            Document doc = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            // Family symbols are left out, and so are mappings flagged as rename candidates; a
            // null IsRenameCandidate counts as false, so such items are kept.
            var mappedFamilies = GetPendingPropertyItems(PropertyType.ExternalFamily)?.Where(x => !x.UPI.IsFamilySymbol).Where(x => !x.MappingContainer.IsRenameCandidate.GetValueOrDefault());
            // The candidate destinations come from the document's existing external families,
            // again without family symbols, and are matched by name further down.
            var externalFamilies = ProcessingContext.DocumentEntityManager.GetExternalFamiliesEntities(false).Where(x => !x.UPI.IsFamilySymbol);
            // Distinct keeps one entry per destination name. A null name stays in the list and
            // later selects the sources that have no destination identifier.
            var mappedFamilyNames = mappedFamilies
                                              .Select(x => x.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier?.ItemName)?
                                              .Distinct()?
                                              .ToList();

            // With no destination names there is nothing to merge and no transaction to fail, so
            // the else branch reports success.
            if (mappedFamilyNames != null && mappedFamilyNames.Any())
            {
                // ProcessMergeFamily receives RevitDocumentEntityManager.ProjectParameterDetail,
                // so the detail is loaded once here, before the loop.
                DocumentEntityManager.LoadProjectParameterDetail();
                // The flag starts as true and only a failed merge commit turns it false, so a run
                // where every group merges or is skipped reports success.
                commitSucceeded = true;
                foreach (var dest in mappedFamilyNames)
                {
                    // A null destination gets the family-cleanup label, and a named one gets a
                    // label that includes the name.
                    SetProgress(null, dest == null ? Resources.GuardianProjectProcessingManager_Preparing_for_family_cleanup_mappings : string.Format(Resources.GuardianProjectProcessingManager_Preparing_for_related_mappings, dest),
                                      0, 100,
                                      Resources.GuardianProjectProcessingManager_Gathering_data,
                                      0, 101);
                    SetProgress(null, null, null, null, null, 0, 100);
                    // Names are compared with an ordinal, case-sensitive match. For a null
                    // destination name, the sources chosen are those with no destination
                    // identifier at all, and they are merged with a null destFamily; a named
                    // destination that is not found takes no sources.
                    var destFamily = externalFamilies.FirstOrDefault(x => string.Equals(x?.UPI?.Name, dest));
                    // A named destination only takes sources whose ParentCategoryId equals its
                    // own. For example, if "Door A" is a door family, a source in another category
                    // that maps to "Door A" is not merged and stays pending.
                    var familiesWithPropertyToMap = destFamily != null
                                                  ? mappedFamilies.Where(x => string.Equals(dest, x.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier?.ItemName) && destFamily.UPI.ParentCategoryId == x.UPI.ParentCategoryId).ToList()
                                                  : mappedFamilies.Where(x => dest == null && x.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier == null).ToList();
                    // An empty group (for example, a destination name with no matching family in
                    // the document) makes no merge call.
                    if (familiesWithPropertyToMap.Any())
                    {
                        var res = SoapExternalFamiliesGroupItem.ProcessMergeFamily(
                            ProcessingContext, processingOptions, familiesEdited, familiesWithPropertyToMap, destFamily, doc,
                            true, RevitDocumentEntityManager.ProjectParameterDetail, FamilyWiseUsage, tempZipFolder);
                        // The merge result is folded into processingResult only when it edited the
                        // document or committed something, so empty results do not change the
                        // shared state.
                        if (res.WasDocumentEdited || res.CommittedSuccessfully)
                        {
                            processingResult.AcquiredFrom(res);
                        }

                        // A failed commit ends the whole loop, and destinations later in the list
                        // are not attempted in this call.
                        if (res.CommittedSuccessfully == false)
                        {
                            commitSucceeded = false;
                            break;
                        }
                    }
                }
                
            }
            else
            {
                commitSucceeded = true;
            }

            #endregion
            // This return value can be true even when commitSucceeded is false, because edits
            // folded in before the failing group are still counted.
            return processingResult.WasDocumentEdited;
        }
        /// <summary>
        /// Runs per-family cleanup, then all pending mappings in one transaction, then non-mapping
        /// cleanup. It returns true when any step reported a change, and commitSucceeded reflects
        /// only the commit of the mapping transaction.
        /// </summary>
        private bool ProcessFamiliesAndFamilyDependentCleanup(ProcessingOptions processingOptions, string documentCookieGuid, List<Tuple<string, bool>> familiesEdited, List<Tuple<string, bool>> familiesToBeSaved, out bool commitSucceeded,  ProcessingResult processingResult)
        {
            bool wasAnyChange = false;
            Document doc = ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            // Each entry becomes a tuple of family name, shared flag, relation info and related
            // property item. The same family can appear more than once, once per related entity.
            var extFamilies = FamilyWiseUsage.Select(x => new Tuple<string, bool, RelatedElementInfo, IPropertyItem>(((x.FamilyRelationOverview.ElementInfo.MainObject as Family).Name), RevitUtils.IsSharedFamily((x.FamilyRelationOverview.ElementInfo.MainObject as Family)), x.FamilyRelationOverview.ElementInfo, x.RelatedEntity)).ToList();
            // Shared families (Item2 true) go to the first pass, and non-shared ones go to the
            // second.
            var List_ToCleanup_ProjectLevel = extFamilies.Where(x => x.Item2).ToList();
            var List_ToCleanup_FamilyLevel = extFamilies.Where(x => !x.Item2);

            #region Project level families
            //Need Distinct() as family with different parameters are also in the list
            var extFamilies_ProjectLevel = List_ToCleanup_ProjectLevel.DistinctBy(x => x.Item3.RevitObject.ElementOrCategoryIdInt); 
            var extFamilies_FamilyLevel = List_ToCleanup_FamilyLevel.DistinctBy(x => x.Item3.RevitObject.ElementOrCategoryIdInt); 
            // The progress maximum counts every entry, duplicates included, while the loops below
            // run over distinct families. For example, 5 entries covering 3 families let the
            // counter reach at most 3, and the jump to the maximum after both loops closes the
            // gap.
            var relatedInfoListCount = extFamilies.Count;
            int progressCounter = 0;
            var strProgress = Resources.GuardianPropertyManager_CleaningupFamilyProperties;
            SetProgress(progressDescription: Resources.GuardianPropertyManager_CleaningupFamilyProperties, progress: 0, maximum: relatedInfoListCount);
            SetProgress(progress: 0, maximum: relatedInfoListCount);
            foreach (var externalFamily in extFamilies_ProjectLevel)
            {
                if (externalFamily.Item3 == null) continue;
                // The counter is advanced before the skip check, so families skipped by name still
                // move the progress bar.
                progressCounter++;
                if (RevitUtils.SkipFamilyFromScanningAndProcessing(externalFamily.Item1))
                    continue;
                // The tuple is re-referred before its element is read or passed on.
                ReReferFamilyTupleIfInvalid(new Tuple<string, bool, RelatedElementInfo>(externalFamily.Item1, externalFamily.Item2, externalFamily.Item3));

                // Indirect usage can only lead to edits when family files are going to be updated
                // or exported to a zip, and related families also need
                // IncludeIndirectFamiliesWhileSaving.
                bool isHigherUsageLevelAvailableToUpdate = processingOptions.UpdateFamilyFiles || processingOptions.ExportAffectedFamiliesToZip;
                bool isHigherUsageLevelAvailableToProcessRelated = isHigherUsageLevelAvailableToUpdate && processingOptions.IncludeIndirectFamiliesWhileSaving;
                (var isApplied, var isEmbedded, var isDirectlyApplied) = ElementRelationInfoStore.GetHighestLevelOfFamilyUsageForEntities(externalFamily.Item3, doc, GetPendingPropertyItems(), ProcessingContext.ElementRelationStore);
                // An item marked as a cleanup mapping turns both decisions below to false for this
                // family.
                bool isCleanupMappingItem = externalFamily.Item4?.IsCleanupMapping ?? false;
                var mSucceeded = false;

                var needToEditFamily_forMapping = !isCleanupMappingItem && NeedToEditFamily_forMapping(isApplied, isEmbedded, isDirectlyApplied, isHigherUsageLevelAvailableToUpdate, isHigherUsageLevelAvailableToProcessRelated);
                var needToEditFamily_forSaving = !isCleanupMappingItem && NeedToEditFamily_forSaving(isApplied, isEmbedded, isDirectlyApplied, isHigherUsageLevelAvailableToUpdate, isHigherUsageLevelAvailableToProcessRelated);
                // In this pass, UpdateOrExportAllFiles queues a family for saving even when the
                // usage rules would not, provided updating or exporting is enabled. This applies
                // to cleanup-mapping items as well.
                if (needToEditFamily_forSaving || (isHigherUsageLevelAvailableToUpdate && processingOptions.UpdateOrExportAllFiles))
                {
                    // Names are compared ordinally, so each family name is queued at most once
                    // however many duplicates reach this point.
                    if (!familiesToBeSaved.Any(x => string.Equals(x.Item1, externalFamily.Item1)))
                        familiesToBeSaved.Add(new Tuple<string, bool>(externalFamily.Item1, true));
                }
                // Shared families are edited only when a mapping needs it; a save-only need just
                // queues the family above.
                if (needToEditFamily_forMapping)
                {
                    SetProgress(progressDescription: strProgress + " : " + externalFamily.Item1, progress: progressCounter, maximum: relatedInfoListCount);
                    // The nested value store is picked by an exact family-name match, and null is
                    // passed when none is found.
                    var subDocumentPropertyValueStore = DocumentPropertyValueStore?.NesetedFamilyValueStoreList?.FirstOrDefault(x => string.Equals(x.FamilyName, externalFamily.Item1));
                    var tempFam = ProcessCleanupForFamily(processingOptions, documentCookieGuid, externalFamily.Item3.RevitObject.Element as Family, externalFamily.Item1, doc, familiesEdited, familiesToBeSaved, true,
                      true,
                      out mSucceeded,
                      processingResult, familyStore: subDocumentPropertyValueStore);
                    // A non-null return marks a change, while the success flag filled by the call
                    // is not used by this method.
                    if (tempFam != null)
                    {
                        wasAnyChange = true;
                    }
                }
            }
            // Non-shared families are edited when either mapping or saving needs it, unlike the
            // shared pass above.
            foreach (var externalFamily in extFamilies_FamilyLevel)
            {
                if (externalFamily.Item3 == null) continue;
                progressCounter++;
                if (RevitUtils.SkipFamilyFromScanningAndProcessing(externalFamily.Item1))
                    continue;
                ReReferFamilyTupleIfInvalid(new Tuple<string, bool, RelatedElementInfo>(externalFamily.Item1, externalFamily.Item2, externalFamily.Item3));

                bool isHigherUsageLevelAvailableToUpdate = processingOptions.UpdateFamilyFiles || processingOptions.ExportAffectedFamiliesToZip;
                bool isHigherUsageLevelAvailableToProcessRelated = isHigherUsageLevelAvailableToUpdate && processingOptions.IncludeIndirectFamiliesWhileSaving;
                (var isApplied, var isEmbedded, var isDirectlyApplied) = ElementRelationInfoStore.GetHighestLevelOfFamilyUsageForEntities(externalFamily.Item3, doc, GetPendingPropertyItems(), ProcessingContext.ElementRelationStore);
                bool isCleanupMappingItem = externalFamily.Item4?.IsCleanupMapping ?? false;
                var mSucceeded2 = false;
                var needToEditFamily_forMapping = !isCleanupMappingItem && NeedToEditFamily_forMapping(isApplied, isEmbedded, isDirectlyApplied, isHigherUsageLevelAvailableToUpdate, isHigherUsageLevelAvailableToProcessRelated);
                var needToEditFamily_forSaving = !isCleanupMappingItem && NeedToEditFamily_forSaving(isApplied, isEmbedded, isDirectlyApplied, isHigherUsageLevelAvailableToUpdate, isHigherUsageLevelAvailableToProcessRelated);
                if (needToEditFamily_forMapping || needToEditFamily_forSaving)
                {
                    // Only the usage rules queue a family here; UpdateOrExportAllFiles has no
                    // effect in this pass.
                    if (needToEditFamily_forSaving && !familiesToBeSaved.Any(x => string.Equals(x.Item1, externalFamily.Item1)))
                        familiesToBeSaved.Add(new Tuple<string, bool>(externalFamily.Item1, true));
                    SetProgress(progressDescription: strProgress + " : " + externalFamily.Item1, progress: progressCounter, maximum: relatedInfoListCount);
                    // Both flags are true whenever the family's usage level is anything other than
                    // IsApplied, and they are passed as separate arguments to the cleanup call.
                    var isInvalidatedForNestedFamilyLoad = isDirectlyApplied != Models.FamilyUsageLevel.IsApplied;
                    
                    var setDirty = isDirectlyApplied != Models.FamilyUsageLevel.IsApplied;
                    var subDocumentPropertyValueStore = DocumentPropertyValueStore?.NesetedFamilyValueStoreList?.FirstOrDefault(x => string.Equals(x.FamilyName, externalFamily.Item1));
                    var tempFam = ProcessCleanupForFamily(processingOptions, documentCookieGuid, externalFamily.Item3.RevitObject.Element as Family, externalFamily.Item1, doc, familiesEdited, familiesToBeSaved, true,
                      false,
                      out mSucceeded2,
                      processingResult, 
                      true,
                      isInvalidatedForNestedFamilyLoad,
                      setDirty,
                      subDocumentPropertyValueStore);
                    if (tempFam != null)
                    {
                        // The returned family replaces the element in the relation info, so later
                        // uses of this entry read the edited family instead of the earlier one.
                        externalFamily.Item3.RevitObject.ElementOrCategory = tempFam;
                        wasAnyChange = true;
                    }
                }
            }
            #endregion
            // Sets the bar to its maximum, which covers the gap left by duplicates and skipped
            // entries.
            SetProgress(progress: relatedInfoListCount, maximum: relatedInfoListCount);
            #region referencing again for directly
            // Every entry in both lists is re-referred again after the per-family edits, including
            // duplicates that DistinctBy left out of the loops above.
            foreach (var externalFamily in List_ToCleanup_ProjectLevel)
            {
                ReReferFamilyTupleIfInvalid(new Tuple<string, bool, RelatedElementInfo>(externalFamily.Item1, externalFamily.Item2, externalFamily.Item3));
            }
            #endregion
            #region referencing again for indirectly
            foreach (var externalFamily in List_ToCleanup_FamilyLevel)
            {
                ReReferFamilyTupleIfInvalid(new Tuple<string, bool, RelatedElementInfo>(externalFamily.Item1, externalFamily.Item2, externalFamily.Item3));
            }
            #endregion
            // Progress switches from the per-family count to a 0 to 100 scale for the mapping
            // phase.
            SetProgress(progressDescription: Resources.Common_Cleaning_up_project_properties, progress:20, maximum: 100);
            // All type mappings below share this single transaction, so a failed commit applies to
            // every one of them together.
            using (Transaction mappingTransaction = new Transaction(doc, Resources.Guardian_Transaction_ProcessingMappings))
            {
                mappingTransaction.Start();



                #region Mappings for External Families
                // Each mapping type only runs when pending items of that type exist. A result with
                // HasMappingEdits both marks a change and is folded into processingResult.
                if (GetPendingPropertyItems(PropertyType.ExternalFamily).Any())
                {
                    SetProgress(null, null, null, null, Resources.Common_External_Family_Types, 30, 100);
                    // The external-family call takes one more boolean argument than the other
                    // mapping calls in this transaction.
                    var res = SoapExternalFamiliesGroupItem.ProcessMappingExternalFamilies(GetPendingPropertyItems(PropertyType.ExternalFamily), ProcessingContext,
                        doc, true, InScopeOnly, true);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for External Fill Patterns

                // The progress values for fill patterns and line patterns are both 40, and those
                // for materials and load classifications are both 50.
                if (GetPendingPropertyItems(PropertyType.FillPattern).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_FillPatterns, 40, 100);
                    var res = SoapFillPatternsGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.FillPattern), ProcessingContext,
                            doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for External Line Patterns

                if (GetPendingPropertyItems(PropertyType.LinePattern).Any())
                {
                    var strProgDesc = Resources.ContentLoader_View_LinePatterns;
                    SetProgress(null, null, null, null, strProgDesc, 40, 100);
                    var res = SoapLinePatternsGroupItem.ProcessMappingNEW(GetPendingPropertyItems(PropertyType.LinePattern), ProcessingContext,
                            doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for External Materials

                if (GetPendingPropertyItems(PropertyType.Material).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_Materials, 50, 100);
                    var res = SoapMaterialsGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.Material), ProcessingContext,
                            doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings For Load Classification
                if (GetPendingPropertyItems(PropertyType.LoadClassification).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_LoadClassifications, 50, 100);
                    var res = SoapLoadClassificationGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.LoadClassification), ProcessingContext,
                            doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for SubCategories

                if (GetPendingPropertyItems(PropertyType.Subcategory).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_Subcategories, 60, 100);
                    var res = SoapSubcategoriesGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.Subcategory), ProcessingContext,
                            doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for LineStyle

                if (GetPendingPropertyItems(PropertyType.LineStyle).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_LineStyles, 70, 100);
                    var res = SoapLineStyleGroupItem.ProcessMapping(GetPendingPropertyItems(PropertyType.LineStyle),
                        ProcessingContext, doc, true, InScopeOnly);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion

                #region Mappings for SharedParameter

                if (GetPendingPropertyItems(PropertyType.SharedParameter).Any())
                {
                    SetProgress(null, null, null, null, Resources.ContentLoader_View_SharedParameters, 80, 100);
                    // Shared-parameter mapping also receives DocumentPropertyValueStore, and null
                    // for its last argument.
                    var res = SoapSharedParametersGroupItem.ProcessMappingSharedParameter(GetPendingPropertyItems(PropertyType.SharedParameter),
                        ProcessingContext, doc, true, InScopeOnly, DocumentPropertyValueStore, null);
                    if (res.HasMappingEdits)
                    {
                        wasAnyChange = true;
                        processingResult.AcquiredFrom(res);
                    }
                }

                #endregion
                SetProgress(null, null, null, null, Resources.GuardianProjectProcessingManager_Finalizing_changes, 90, 100);
                // The commit comes after every mapping type, so edits from earlier types are
                // committed together with later ones.
                var res3 = mappingTransaction.Commit();
                // Any status other than Committed makes the out flag false, whatever the
                // per-family cleanup reported earlier.
                commitSucceeded = (res3 == TransactionStatus.Committed);
            }
            SetProgress(progress: 80, maximum: 100);
            // Non-mapping cleanup runs after the mapping transaction has closed, and its outcome
            // does not affect wasAnyChange or commitSucceeded.
            ProcessFamilyDependent_NonMapping_Cleanup(processingResult);
            return wasAnyChange;
        }
    }
}
