/*
 * Scans a Revit family by opening it for editing from its host document and copying details from
 * the family document into a scan-info object. CreateAndPopulate drives the pass: it checks the
 * family, renames it for the duration if a family of the same name is open in the UI, sets the
 * global scanning flag and failure handling, opens the family document, and calls the virtual
 * GatherFamilyDocInfo. The base GatherFamilyDocInfo records the family's name and category. The
 * root-family override adds the path, optional analytics and relation records, and an optional
 * element scan, and reports progress through the UI settings. All host-document edits run inside a
 * transaction group that is rolled back at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.Analytics;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.FamilyMapper;
using Soap.ProjectCleanup;
using Soap.ProjectCleanup.Cache;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Scan info for a family opened directly from a host document. It adds the family document's
    /// path to the base name and category data, and drives the analytics and element scanning
    /// steps.
    /// </summary>
    public class ExternalRootFamilyScanInfo : ExternalFamilyScanInfo
    {
        public string FamilyPathName { get; set; }

        /// <summary>
        /// Returns null when CreateAndPopulate rejects the family because it is invalid, not
        /// editable, unnamed or flagged to be skipped. Otherwise it returns the instance created
        /// here, filled in by GatherFamilyDocInfo.
        /// </summary>
        public static ExternalRootFamilyScanInfo CreateRootFamilyInfo(Document document, Family familyToEdit, bool scanElements, bool addFamilyAnalytics, ElementRelationInfoStore elementRelationStoreToUse, DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, bool scanSharedParamOnly = false)
        {
            var externalRootFamilyInfo = new ExternalRootFamilyScanInfo();

            externalRootFamilyInfo = CreateAndPopulate(document, familyToEdit, externalRootFamilyInfo, scanElements, addFamilyAnalytics, elementRelationStoreToUse, demToUse, invocationContextToUse, uiSettingsToUse, scanSharedParamOnly);

            return externalRootFamilyInfo;
        }

        /// <summary>
        /// Runs while the family document is open inside CreateAndPopulate. The steps run in a
        /// fixed order: base data, then the path, then analytics, then the element scan. Progress
        /// is set to 100 only after all of them have finished.
        /// </summary>
        protected override void GatherFamilyDocInfo(Document famDoc, Family parentDocfamily, string originalFamilyName, bool isFamilyWithSameNameOpen, bool scanElements, bool addFamilyAnalytics, ElementRelationInfoStore elementRelationStoreToUse, DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, bool scanSharedParamOnly = false)
        {
            // Progress starts at 2 here, and the final call in this method moves it to 100.
            uiSettingsToUse?.SetProgress(null, null, null, null, Resources.Common_Gathering_family_data, 2);

            base.GatherFamilyDocInfo(famDoc, parentDocfamily, originalFamilyName, isFamilyWithSameNameOpen, scanElements, addFamilyAnalytics, elementRelationStoreToUse, demToUse, invocationContextToUse, uiSettingsToUse, scanSharedParamOnly);
            
            FamilyPathName = famDoc.PathName;

            if (addFamilyAnalytics)
            {
                AddFamilyAnalytics(famDoc, parentDocfamily, originalFamilyName, isFamilyWithSameNameOpen, invocationContextToUse, elementRelationStoreToUse, demToUse);
            }

            if (scanElements)
            {
                // The element scan receives this object as its scan info, together with the shared
                // relation store and entity manager, so its results land in the same stores as the
                // analytics links.
                GuardianProjectPropertyManager.ScanFamDoc_deleteNCheck(famDoc, parentDocfamily, this, elementRelationStoreToUse, demToUse, invocationContextToUse, uiSettingsToUse, scanSharedParamOnly);
            }

            uiSettingsToUse?.SetProgress(null, null, null, null, null, 100);
        }


        /// <summary>
        /// Builds an analytics record for the sub-family and attaches it to the invocation's first
        /// changeset, if there is one. It then links each load classification in the family to the
        /// main-document classification that has the same name.
        /// </summary>
        private void AddFamilyAnalytics(Document famDoc, Family parentDocfamily, string originalFamilyName, bool isFamilyWithSameNameOpen, InvocationContext invocationContextToUse, ElementRelationInfoStore elementRelationStoreToUse, DocumentEntityManagerBase demToUse)
        {
            var subFamilyInfoAnalytics = AnalyticsStorageHelper.CreateSubFamily(famDoc, originalFamilyName);

            // If the family was renamed before editing, the path and title may hold the temporary
            // name, so its last occurrence is swapped back for the original name. For example,
            // with the family renamed to Desk1 and originally named Desk, a path ending in
            // Desk1.rfa becomes one ending in Desk.rfa.
            if (isFamilyWithSameNameOpen && !string.IsNullOrEmpty(subFamilyInfoAnalytics.PathName))
            {
                subFamilyInfoAnalytics.PathName = subFamilyInfoAnalytics.PathName.ReplaceLastOccurrence(parentDocfamily.Name, originalFamilyName);
                var docTitle = famDoc.Title.ReplaceLastOccurrence(parentDocfamily.Name, originalFamilyName);
                subFamilyInfoAnalytics.Title = ProjectInfo.GetProjectNameWithExtension(docTitle, true, false);
                subFamilyInfoAnalytics.FamilyNameInMainDoc = originalFamilyName;
            }

            var subFamilyChangeRecord = new SubFamilyChangeRecord();
            subFamilyChangeRecord.OwnerSubFamilyInfo = subFamilyInfoAnalytics;

            // Only the first changeset of the invocation receives the record, and its list is
            // created on first use.
            var current = GetInvocationChangeset(parentDocfamily.Name, invocationContextToUse);
            if (current != null)
            {
                current.SubFamilyChangeRecords ??= new List<SubFamilyChangeRecord>();
                current.SubFamilyChangeRecords.Add(subFamilyChangeRecord);
            }


            // Collects the family document's load classifications and drops any entry that is not
            // an Element.
            var loadClassifications = from x in ElementStore.GetPropertyElementOrCategorysByPropertyType(famDoc, false, default, PropertyType.LoadClassification)
                                      select x as Element into x
                                      where x != null
                                      select x;

            if (loadClassifications != null && loadClassifications.Any())
            {
                // One relation source, built from the family element in the host document, is
                // shared by every link created in the loop below.
                RelatedElementInfo subFamilyRelElementInfo = RelatedElementInfo.Create(parentDocfamily.Document, parentDocfamily, true, PropertyType.LoadClassification);

                foreach (var item in loadClassifications)
                {
                    // Matches by name only. A classification is skipped if the main document has
                    // none of that name, or if the match is not an ElectricalLoadClassification.
                    var equivalentElementInMainDoc = GuardianProjectPropertyManager.GetMatchingMainDocumentElement(demToUse, null, item.Name, null, PropertyType.LoadClassification) as ElectricalLoadClassification;
                    if (equivalentElementInMainDoc == null)
                        continue;

                    RelatedElementInfo mainDocElementInfo = RelatedElementInfo.Create(equivalentElementInMainDoc.Document, equivalentElementInMainDoc, true, PropertyType.LoadClassification);

                    // Each link is recorded as having passed the rules, so the sub-family is
                    // related to every main-document classification it matched.
                    elementRelationStoreToUse.AddRelation_INTEGRATED(parentDocfamily.Document, subFamilyRelElementInfo, mainDocElementInfo, RelationDetail.CreateForPassedByRules());
                }
            }

        }

        /// <summary>
        /// Returns the first changeset of the invocation context. It gives null when the context or
        /// its list is missing, and FirstOrDefault also gives null for an empty list.
        /// </summary>
        ChangesetV2? GetInvocationChangeset(string familyName, InvocationContext? invocationContextToUse)
        {
            if (invocationContextToUse == null)
                return null;

            var transactionBatches = invocationContextToUse.EventChangesetList;

            if (transactionBatches == null)
                return null;

            return transactionBatches.FirstOrDefault();
        }

        object GetTransactionBatchForFamily(string familyName)
        {
            return null;
        }
    }
    /// <summary>
    /// Base scan info holding the family name and category. Subclasses extend GatherFamilyDocInfo
    /// and call CreateAndPopulate to open the family.
    /// </summary>
    public class ExternalFamilyScanInfo
    {
        public string FamilyName { get; set; }
        public string FamilyCategoryName { get; set; }
        public long FamilyCategoryId { get; set; }

        protected virtual void GatherFamilyDocInfo(Document famDoc, Family parentDocfamily, string originalFamilyName, bool isFamilyWithSameNameOpen, bool scanElements, bool addFamilyAnalytics, ElementRelationInfoStore elementRelationStoreToUse, DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, bool scanSharedParamOnly = false)
        {
            // Stores the name the family had before any temporary rename, not the unique name it
            // carries while open.
            FamilyName = originalFamilyName;

            // The category fields stay at their defaults, a null name and id 0, when the family
            // document has no owner family category. An id of -1 marks a category whose id is
            // null.
            if (famDoc?.OwnerFamily?.FamilyCategory != null)
            {
                FamilyCategoryName = famDoc?.OwnerFamily?.FamilyCategory?.Name;
                FamilyCategoryId = famDoc?.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1L;
            }
        }

        /// <summary>
        /// Opens the family for editing and lets familyScanInfo gather data from the family
        /// document, or a new T if familyScanInfo is null. Returns default when the family fails
        /// the checks below. Exceptions thrown during editing are logged rather than rethrown, and
        /// the object is returned in whatever state it reached, which may be null.
        /// </summary>
        protected static T CreateAndPopulate<T>(Document document, Family family, T familyScanInfo, bool scanElements, bool addFamilyAnalytics, ElementRelationInfoStore elementRelationStoreToUse, DocumentEntityManagerBase demToUse, InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, bool scanSharedParamOnly = false)
            where T : ExternalFamilyScanInfo, new()
        {
            var currentFamilyScanInfo = familyScanInfo;

            var originalFamilyName = family.Name;

            // The main-document entry is looked up before any rename. Only non-symbol entries are
            // compared, by exact, case-sensitive name.
            IPropertyItem? matchingMainDocItem = demToUse.ExternalFamilies_All.Where(x => x.UPI != null && !x.UPI.IsFamilySymbol).FirstOrDefault(x => string.Equals(x.UPI.Name, originalFamilyName));


            if (!family.IsValidObject || !family.IsEditable)
                return default;

            if (string.IsNullOrEmpty(originalFamilyName) || originalFamilyName.SkipFamilyFromScanningAndProcessing())
                return default;

            //------------FAMILY EDITING/SCANNING
            bool fam_IsFamilyWithSameNameOpen = document.IsFamilyOpenInRevitUI(originalFamilyName);

            // Every transaction in this group, including the temporary renames, is rolled back in
            // the finally block below. This returns the host document to its earlier state.
            using (TransactionGroup tg = new TransactionGroup(document))
            {
                tg.Start(Resources.Guardian_TransactionGroup_ReadingFamilyDetails);

                try
                {
                    using (Transaction t = new Transaction(document))
                    {
                        // A family with the same name is already open in the UI, so this family
                        // gets a unique name before EditFamily opens its document.
                        if (fam_IsFamilyWithSameNameOpen)
                        {
                            t.Start(Resources.Guardian_Transaction_RenameFamily);
                            family.Name = document.GetUniqueFamilyName(family.Name);
                            t.Commit();
                        }

                        bool setAsFamilyScanning = false;
                        try
                        {

                            // Only the outermost scan sets the global flag and registers failure
                            // handling. Nested scans find the flag already set and leave both
                            // steps to the caller; setAsFamilyScanning records which call must
                            // undo them.
                            if (!Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP)
                            {
                                Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = true;
                                setAsFamilyScanning = true;

                                FailureUtils.RegisterForFailureHandling(document.Application);
                            }

                            using (Document familyDocument = document.EditFamily(family))
                            {
                                try
                                {
                                    // A null instance is replaced with a fresh T, which is why T
                                    // carries the new() constraint.
                                    if (currentFamilyScanInfo == null)
                                        currentFamilyScanInfo = new T();


                                    currentFamilyScanInfo.GatherFamilyDocInfo(familyDocument, family, originalFamilyName, fam_IsFamilyWithSameNameOpen, scanElements, addFamilyAnalytics, elementRelationStoreToUse, demToUse, invocationContextToUse, uiSettingsToUse, scanSharedParamOnly);

                                    if (matchingMainDocItem != null)
                                    {
                                        // If the main-document entry has no wrapper yet, one is
                                        // built from it. Family details are loaded from the open
                                        // family document only when the wrapper reports them as
                                        // not yet loaded.
                                        var existingWrapper = matchingMainDocItem.RevitFamilyWrapper;
                                        if(existingWrapper == null)
                                            existingWrapper = new RevitFamilyWrapper(matchingMainDocItem); //because if not existing, the proper mapping methods wont execute

                                        if(!existingWrapper.IsFamilyDocDataLoaded)
                                            existingWrapper.LoadFamilyDetails(familyDocument);
                                    }
                                }
                                finally
                                {
                                    // Closes without saving, even when gathering threw, so nothing
                                    // changed in the family document is kept.
                                    familyDocument.Close(false);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Logs the family name and the host document title. The exception goes
                            // no further, so the method still returns the scan info.
                            DiagnosticLogging.Instance.LogException(e, PropertyContainer.Create("local: family.Name", family?.Name, "param: document.Title", document.GetProjectNameWithExtension()).CollectDocumentProperties(document));
                        }
                        finally
                        {
                            if (fam_IsFamilyWithSameNameOpen)
                            {
                                // The original name is given back only if no other external family
                                // now holds it. The comparison ignores case, so the restore is
                                // also skipped when the names differ only in case.
                                bool isFamilyWithOriginalNameNowAvailable = document.GetAllExternalFamily().Any(x => String.Equals(originalFamilyName, x.Name, StringComparison.OrdinalIgnoreCase));

                                if (!isFamilyWithOriginalNameNowAvailable)
                                {
                                    t.Start(Resources.Guardian_Transaction_UndoRenameFamily);
                                    // The restored name first passes through
                                    // RemoveElementNameSpecialChars, so it can differ from
                                    // originalFamilyName.
                                    family.Name = originalFamilyName.RemoveElementNameSpecialChars();
                                    t.Commit();
                                }
                            }

                            //to make sure the flags await API function result is set to false at the end
                            if (setAsFamilyScanning)
                            {
                                Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = false;

                                Soap.Utils.FailureUtils.UnregisterForFailureHandling(document.Application);
                            }
                        }
                    }

                }
                finally
                {
                    //------Clean up
                    tg.RollBack();
                }
            }
            //--------------FAMILY EDITING


            return currentFamilyScanInfo;
        }
    }
}
