/*
 * Applies pending property mappings inside Revit family documents and loads the edited families
 * back into the document that owns them. ProcessCleanupForFamily opens a family for editing and
 * first recurses into its non-shared nested families, but only when
 * DoesAnyMappingRequireFamilyLevelCleanup says the pending items need that. It then runs each
 * mapping type in one transaction under a transaction group. If anything changed, it reloads the
 * family into its owner. ProcessingOptions decides whether the family document's edits are kept
 * and whether the file is saved, exported to the zip folder or discarded. The NeedToEditFamily
 * helpers turn family usage levels into edit and save decisions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Soap.NewDocLoader.Processor
{
    public partial class GuardianProjectProcessingManager : GuardianProcessingManager
    {
        /// <summary>
        /// Returns the family element as it stands after reloading into ownerDocument when this
        /// family or any nested family had mapping edits, and null otherwise, including every early
        /// exit and any logged exception. Callers therefore use a non-null result to mean "changed
        /// and reloaded". commitSucceeded reports the last transaction committed here: the rename
        /// transaction if the mapping transaction was never reached, otherwise the mapping
        /// transaction. Top-level families are recorded in familiesEdited. Only top-level or shared
        /// families whose caller sets saveFamilyLocalSwitch can be saved or exported.
        /// </summary>
        private Family ProcessCleanupForFamily(ProcessingOptions processingOptions, string mainProjectCookie, Family family, string familyName, Document ownerDocument, List<Tuple<string, bool>> familiesEdited, List<Tuple<string, bool>> familiesToBeSaved, bool isTopLevel, bool isShared, out bool commitSucceeded, ProcessingResult processingResult, bool saveFamilyLocalSwitch = false, bool skipNestedFamilies = false, bool skipMappings = false, DocumentPropertyValueStore familyStore = null)
        {
            commitSucceeded = false;
            // saveFamily matters only in the finally block, and only when saveFamilyLocalSwitch is
            // also set. Nested calls pass false for both flags, so a nested document is never
            // written to disk.
            bool saveFamily = isTopLevel|| isShared;
            if (family == null)
                return null;

            // A stale reference is replaced by the first Family in ownerDocument whose name
            // exactly matches familyName. If none matches, the null check below returns null.
            if (!family.IsValidObject)
            {
                family = new FilteredElementCollector(ownerDocument).OfClass(typeof(Family)).FirstOrDefault(e => e.Name == familyName) as Family;
            }
            if (family == null)
                return null;

            if (!family.IsValidObject)
                return null;

            // Non-editable families, and families checked out by another user in a workshared
            // document, are skipped with commitSucceeded left false.
            if (!family.IsEditable)
                return null;

            if (family.Document.IsWorkshared && RevitUtils.IsCheckedoutByOthers(family.Document, family.Id))
                return null;

            // The category is captured before any editing, because the reload failure path needs
            // it to find the family again once the original element is no longer valid.
            var categoryId = family.FamilyCategoryId;

            var mappingChanged = false;
            var renameState = false;
            // When the family is already open in the Revit UI, it is renamed to a unique name for
            // the duration of the edit. The rename is undone after all processing, and it also
            // switches the save path to famDoc.Save() in the finally block.
            var isAlreadyLoaded = ownerDocument.IsFamilyOpenInRevitUI(family.Name);
            // The ternary binds to the whole concatenation, so a nested family named Door yields
            // progress text such as "Nested Family Door : Initializing", while a top-level one
            // yields "Family : Initializing".
            var levelString = isTopLevel ? "Family : " : "Nested Family " + familyName + " : ";
            using (var transaction = new Transaction(ownerDocument))
            {
                string originalFamilyName = family.Name;
                // Derived from the pre-rename name, so FamiliesNotUpdated entries and exported
                // file names use the original family name rather than the temporary unique one.
                string FamilyFileNameWithExtension = originalFamilyName.GetFamilyFileNameWithExtension();
                // The rename is committed in its own transaction before EditFamily. If that commit
                // fails, the method returns null before opening any family document.
                if (isAlreadyLoaded)
                {
                    transaction.Start(Soap.Properties.Resources.Guardian_Transaction_RenameFamily);
                    family.Name = ownerDocument.GetUniqueFamilyName(family.Name);
                    renameState = true;
                    var cummitStstuse=transaction.Commit();
                    commitSucceeded = cummitStstuse == TransactionStatus.Committed;
                    if (!commitSucceeded)
                        return null;
                }
                try
                {
                    SetProgress(null, null, null, null, levelString + "Initializing", 15);
                    // famDoc is a separate family document that must be closed and disposed; the
                    // finally block below does both on every path after this call succeeds.
                    var famDoc = ownerDocument.EditFamily(family);

                    var wrapper = new RevitDocumentWrapper(famDoc);
                    var oFamilyManager = famDoc.FamilyManager;
                    // Only top-level, non-shared families are recorded, under their original name.
                    // The ordinal string comparison keeps each name in the list once even when the
                    // same family is processed repeatedly.
                    if (isTopLevel && !isShared)
                    {
                        if (!familiesEdited.Any(x => string.Equals(x.Item1, originalFamilyName)))
                        {
                            familiesEdited.Add(new Tuple<string, bool>(originalFamilyName, isShared));
                        }
                    }
                    try
                    {
                        using (TransactionGroup transactionGroup = new TransactionGroup(famDoc))
                        {

                            // Nested families are processed before this document's transaction
                            // group starts. Each nested reload into famDoc therefore happens
                            // outside the group and is not undone by a later RollBack here.
                            if (!skipNestedFamilies)
                            {
                                // All pending items are passed, not a single property type. Nested
                                // traversal happens only when at least one mapping type reports
                                // that family-level cleanup is needed in famDoc.
                                var doesAnyMappingRequirefamilyLevelCleanup = DoesAnyMappingRequireFamilyLevelCleanup(GetPendingPropertyItems(), famDoc, false);
                                if (doesAnyMappingRequirefamilyLevelCleanup)
                                {
                                    var nestedFamiliesInFamily = new FilteredElementCollector(famDoc).OfClass(typeof(Family)).Cast<Family>().ToList();
                                    foreach (Family fam in nestedFamiliesInFamily)
                                    {
                                        if (!fam.Name.SkipFamilyFromScanningAndProcessing())
                                        {
                                            // Shared nested families and families with an empty
                                            // name are not recursed into, and neither are names
                                            // that SkipFamilyFromScanningAndProcessing flags.
                                            if (!fam.IsSharedFamily() && !string.IsNullOrEmpty(fam.Name))
                                            {
                                                bool isFamilyProcessed;
                                                var nestedFamilyStore = familyStore?.NesetedFamilyValueStoreList?.FirstOrDefault(x => string.Equals(x.FamilyName, fam.Name));
                                                // The recursion uses famDoc as the owner and passes
                                                // false for isTopLevel, isShared and
                                                // saveFamilyLocalSwitch. A nested document therefore
                                                // reaches its parent only through LoadFamily into
                                                // famDoc. skipNestedFamilies stays at its default,
                                                // so the recursion descends to every depth. The
                                                // nested store is matched by family name and is null
                                                // when familyStore is null.
                                                var output = ProcessCleanupForFamily(processingOptions,
                                                    mainProjectCookie, fam,
                                                fam.Name,
                                                famDoc,
                                                familiesEdited,
                                                familiesToBeSaved,
                                                false,
                                                false,
                                                out isFamilyProcessed, processingResult, false,skipMappings:skipMappings, familyStore: nestedFamilyStore);
                                                // A nested family that changed has already been
                                                // reloaded into famDoc. Marking mappingChanged
                                                // forces this family to be reloaded into its own
                                                // owner, even if its own mappings make no edits.
                                                if (output != null)
                                                {
                                                    mappingChanged = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The group wraps the mapping transaction and any reload failure. Its
                            // final status decides at the end whether famDoc's edits are
                            // assimilated or rolled back.
                            transactionGroup.Start(Soap.Properties.Resources.Guardian_Transaction_CleanupFamily);
                            using (var localTransaction = new Transaction(famDoc, Soap.Properties.Resources.Guardian_Transaction_CleanupFamily))
                            {
                                localTransaction.Start();


                                // With skipMappings set, the transaction commits with no edits,
                                // and mappingChanged can only come from nested families.
                                if (!skipMappings)
                                {

                                    // Mapping types run in a fixed order: shared parameters,
                                    // external families, fill patterns, line patterns,
                                    // subcategories, line styles, materials, then load
                                    // classifications. Each step is skipped when nothing of that
                                    // type is pending. A step with edits merges its details into
                                    // processingResult and sets mappingChanged.
                                    IEnumerable<IPropertyItem> entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.SharedParameter);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_SharedParameters, 25);
                                        bool hasMappingEdits = false;
                                        // Only the shared parameter step receives familyStore,
                                        // which is the per-family value store matched by name in
                                        // the parent call.
                                        var processingDetails = SoapSharedParametersGroupItem.ProcessMappingSharedParameter(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly, documentPropertyValueStore: familyStore);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.ExternalFamily);
                                    if (entitiesToBeProcessed.Any())
                                    { 
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.Common_External_families, 25);
                                        bool hasMappingEdits = false;
                                        // External families get an extra trailing true argument
                                        // that none of the other mapping calls pass.
                                        var processingDetails = SoapExternalFamiliesGroupItem.ProcessMappingExternalFamilies(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly, true);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.FillPattern);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_FillPatterns, 35);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapFillPatternsGroupItem.ProcessMapping(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.LinePattern);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + "Line Patterns", 55);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapLinePatternsGroupItem.ProcessMappingNEW(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.Subcategory);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_Subcategories, 65);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapSubcategoriesGroupItem.ProcessMapping(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;
                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.LineStyle);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_LineStyles, 75);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapLineStyleGroupItem.ProcessMapping(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.Material);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_Materials, 85);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapMaterialsGroupItem.ProcessMapping(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                    entitiesToBeProcessed = GetPendingPropertyItems(MelreNix.Model.PropertyType.LoadClassification);
                                    if (entitiesToBeProcessed.Any())
                                    {
                                        SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.ContentLoader_View_LoadClassifications, 85);
                                        bool hasMappingEdits = false;
                                        var processingDetails = SoapLoadClassificationGroupItem.ProcessMapping(entitiesToBeProcessed, ProcessingContext, famDoc, false, InScopeOnly);
                                        hasMappingEdits = processingDetails.HasMappingEdits;

                                        if (hasMappingEdits)
                                        {
                                            processingResult.AcquiredFrom(processingDetails, false);
                                            mappingChanged = true;
                                        }
                                    }

                                }
                                // commitSucceeded now reflects this transaction and overwrites the
                                // status of any earlier rename transaction.
                                var localCommitStatus=localTransaction.Commit();
                                commitSucceeded = localCommitStatus == TransactionStatus.Committed;
                            }

                            // Pushes famDoc's changes into the owner. The load happens after the
                            // local transaction has committed, and it targets ownerDocument, not
                            // the document the group belongs to.
                            if (mappingChanged)
                            {
                                SetProgress(null, null, null, null, levelString + Soap.Properties.Resources.GuardianProjectProcessingManager_Loading_Changes, 85);
                                try
                                {
                                    // On success, family refers to the element returned by the
                                    // load, so the rename undo and the return value use the
                                    // reloaded family.
                                    family = famDoc.LoadFamily(ownerDocument, new FamilyLoadOptions()) as Family;
                                }
                                catch (Exception ex)
                                {
                                    // If the load left the original element invalid,
                                    // mappingChanged is cleared so the method returns null. The
                                    // family is then looked up again through the captured category
                                    // and original name, so the rename undo still has an element
                                    // to work on.
                                    if (!family.IsValidObject)
                                    {
                                        mappingChanged = false;
                                        family = ReReferFamilyFromDocument(ownerDocument, family, categoryId, originalFamilyName);
                                    }
                                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("param: family.Name", family?.Name, "param: familyName", familyName, "param: isTopLevel", isTopLevel.ToString(), "param: isShared", isShared.ToString(), "param: saveFamily", saveFamilyLocalSwitch.ToString(), "param: skipNestedFamilies", skipNestedFamilies.ToString(), "param: skipMappings", skipMappings.ToString())
                                        .CollectDocumentProperties(famDoc));
                                    // Assimilating here ends the group, so the status check below
                                    // no longer sees Started, and famDoc's edits are kept
                                    // regardless of the processing options.
                                    transactionGroup.Assimilate();
                                }
                            }
                            // Edits to the family document are kept only when they will be saved
                            // or exported. Otherwise they are rolled back, although any reload
                            // into the owner has already happened by this point.
                            if (transactionGroup.GetStatus() == TransactionStatus.Started)
                            {
                                if (processingOptions.UpdateFamilyFiles)
                                {
                                    transactionGroup.Assimilate();
                                }
                                else if (processingOptions.ExportAffectedFamiliesToZip)
                                {
                                    transactionGroup.Assimilate();
                                }
                                else
                                {
                                    transactionGroup.RollBack();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (famDoc != null)
                        {
                            // storeValue is true only when the caller sets saveFamilyLocalSwitch
                            // and the family is top-level or shared.
                            bool storeValue = false;
                            if (saveFamilyLocalSwitch)
                            {
                                if (saveFamily)
                                    storeValue = true;
                            }
                            if (storeValue && processingOptions.UpdateFamilyFiles)
                            {
                                try
                                {
                                    // A family document with no file path cannot be saved back. It
                                    // is listed in FamiliesNotUpdated and closed without saving.
                                    if (!string.IsNullOrEmpty(famDoc.PathName))
                                    {
                                        // A renamed family is saved in place with Save().
                                        // Otherwise Close(true) saves and closes in one step.
                                        if (renameState)
                                        {
                                            famDoc.Save();
                                        }
                                        else
                                        {
                                            famDoc.Close(true);
                                        }

                                    }
                                    else
                                    {
                                        processingResult.FamiliesNotUpdated.Add(FamilyFileNameWithExtension);
                                        famDoc.Close(false);
                                    }
                                }
                                catch
                                {
                                    // Any save failure is recorded for the result and not
                                    // rethrown, so the document is still closed and disposed.
                                    processingResult.FamiliesNotUpdated.Add(FamilyFileNameWithExtension);
                                    if (famDoc.IsValidObject)
                                        famDoc.Close(false);
                                }
                            }
                            else if (storeValue && processingOptions.ExportAffectedFamiliesToZip)
                            {
                                // Writes the family into the tempZipFolder field's folder under a
                                // file-system-compatible version of the original file name,
                                // overwriting any existing file. A failure here has no local
                                // catch; it reaches the outer catch and is only logged.
                                string tgtPath = Path.Combine(tempZipFolder, FamilyFileNameWithExtension.GetFilSystemCompatibleName());
                                famDoc.SaveAs(tgtPath, new SaveAsOptions { OverwriteExistingFile = true, MaximumBackups = 1 });
                                famDoc.Close(false);
                            }
                            else
                            {
                                famDoc.Close(false);
                            }
                            // Disposal runs after every branch above, including after a failed
                            // save that was caught.
                            famDoc.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while editing, mapping or closing is logged and not rethrown.
                    // The rename is still undone below, and the result still follows
                    // mappingChanged.
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("param: family.Name", family?.Name, "param: familyName", familyName, "param: isTopLevel", isTopLevel.ToString(), "param: isShared", isShared.ToString(), "param: saveFamily", saveFamilyLocalSwitch.ToString(), "param: skipNestedFamilies", skipNestedFamilies.ToString(), "param: saveFamily", saveFamilyLocalSwitch.ToString(), "param: skipMappings", skipMappings.ToString()));
                }
                // The undo renames the family, which is the reloaded or re-found element if that
                // changed, back to the original name with special characters removed. This
                // commit's status is not checked.
                if (isAlreadyLoaded)
                {
                    transaction.Start(Soap.Properties.Resources.Guardian_Transaction_UndoRenameFamily);
                    family.Name = originalFamilyName.RemoveElementNameSpecialChars();
                    transaction.Commit();
                }
            }
            // A null return means either that nothing changed or that the reload failed and the
            // family had to be re-found.
            if (mappingChanged)
                return family;
            return null;
        }

        /// <summary>
        /// Reports whether any pending mapping needs the family documents to be visited, checking
        /// one property type at a time in a fixed order. flag stays true only while every check so
        /// far has returned false, so evaluation stops at the first type that needs traversal.
        /// Subcategories are checked first and external families last. Only the type that answered
        /// true, and any types before it, are evaluated.
        /// </summary>
        private static bool DoesAnyMappingRequireFamilyLevelCleanup(IEnumerable<IPropertyItem> entitiesToBeProcessed, Document document, bool forMainDocument)
        {
            var wrapper = new RevitDocumentWrapper(document);

            var flag = true;
            var subCategoryTypeMappingExists = false;
            var fpMappingExists = false;
            var sharedParameterMappingExists = false;

            var externalFamilyMappingExists = false;
                
            var linePatternMappingExists = false;

            var materialMappingExists = false;
            var loadClassificationMappingExists = false;


            var linestyleMappingExists = false;
            if (flag)
            {
                subCategoryTypeMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllSubCategoryTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !subCategoryTypeMappingExists;
            }
            if (flag)
            {
                linestyleMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllLineStyleTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !linestyleMappingExists;
            }

            if (flag)
            {
                fpMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllFillPatternTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !fpMappingExists;
            }
            if (flag)
            {
                linePatternMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllLinePatternTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !linePatternMappingExists;
            }

            if (flag)
            {
                materialMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllMaterialTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !materialMappingExists;
            }
            if (flag)
            {
                loadClassificationMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllLoadClassificationTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document);
                flag = !loadClassificationMappingExists;
            }
            // Shared parameters need traversal whenever any shared parameter item is mapped; the
            // document is not consulted for this type.
            if (flag)
            {
                sharedParameterMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllSharedParameterTypes)
                    .Any(x => ((IPropertyBaseItem)x).IsMapped);
                flag = !sharedParameterMappingExists;
            }

            if (flag)
            {
                // External families pass IsHardUsed_Rules as an extra per-item selector, which the
                // other traversal checks do not.
                externalFamilyMappingExists = entitiesToBeProcessed
                    .Where(EntityFilters.predicateAllExternalTypes)
                    .DoesMappingNeedFamilyTraversalGeneric(document, (x) => ((IPropertyBaseItem)x).IsHardUsed_Rules);
                flag = !externalFamilyMappingExists;
            }

            
            // At most one of the flags can be true, because each check runs only while all earlier
            // ones were false.
            return subCategoryTypeMappingExists || sharedParameterMappingExists || externalFamilyMappingExists || fpMappingExists || linePatternMappingExists || materialMappingExists || linestyleMappingExists || loadClassificationMappingExists;
        }


        /// <summary>
        /// Returns true only when the level for non-null, non-rename mappings is IsApplied; the
        /// other levels and both save flags do not change the result.
        /// </summary>
        private bool NeedToEditFamily_forMapping(FamilyUsageLevel highestLevelForNullMapping, FamilyUsageLevel highestLevelForNonNullRenameMapping, FamilyUsageLevel highestLevelForNonNullNonRenameMapping, bool saveFamily, bool saveIndirectFamiliesAsWell)
        {
            if (highestLevelForNonNullNonRenameMapping == FamilyUsageLevel.IsApplied)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without saveFamily the result is false. Otherwise the three levels are combined pairwise
        /// through GetHeigherUsageLevel. An IsApplied result requires an edit. An IsPresent result
        /// requires one only when saveIndirectFamiliesAsWell is set, so IsPresent with that flag
        /// false gives false.
        /// </summary>
        private bool NeedToEditFamily_forSaving(FamilyUsageLevel highestLevelForNullMapping, FamilyUsageLevel highestLevelForNonNullRenameMapping, FamilyUsageLevel highestLevelForNonNullNonRenameMapping, bool saveFamily, bool saveIndirectFamiliesAsWell)
        {
            if (saveFamily)
            {
                var result = ElementRelationInfoStore.GetHeigherUsageLevel(highestLevelForNullMapping, ElementRelationInfoStore.GetHeigherUsageLevel(highestLevelForNonNullRenameMapping, highestLevelForNonNullNonRenameMapping));
                if (result == FamilyUsageLevel.IsApplied)
                {
                    return true;
                }
                else if (result == FamilyUsageLevel.IsPresent && saveIndirectFamiliesAsWell)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gathers cleanup element ids for most property types from the pending items and deletes
        /// them from the main document in one call. External families are not gathered here.
        /// </summary>
        [Obsolete]
        private void ProcessFamilyDependent_NonMapping_Cleanup(ProcessingResult processingResult)
        {
            var elementIds = new List<ElementId>();
            var viewsUsingFamily = new List<ElementId>();

            var viewFilters = new List<ElementId>();

            elementIds.AddRange(SoapMaterialsGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.Material), processingResult));
            elementIds.AddRange(SoapLinePatternsGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.LinePattern), processingResult));
            elementIds.AddRange(SoapFillPatternsGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.FillPattern), processingResult));
            elementIds.AddRange(SoapSubcategoriesGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.Subcategory), processingResult));
            // Line style ids are gathered through the subcategory group's cleanup method, using
            // the pending LineStyle items.
            elementIds.AddRange(SoapSubcategoriesGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.LineStyle), processingResult));
            elementIds.AddRange(SoapSharedParametersGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.SharedParameter), processingResult));
            elementIds.AddRange(SoapLoadClassificationGroupItem.GetElementIdsForCleanup(GetPendingPropertyItems(MelreNix.Model.PropertyType.LoadClassification), processingResult));
            // The views and view filter lists are passed empty, so only the gathered element ids
            // and their assets are handed to the deletion.
            SoapInterceptedItemBase.DeleteElementsAndAssets(ProcessingContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument(), elementIds, viewsUsingFamily, viewFilters);
        }
    }
}
