/*
 * Works out which elements use or depend on a given Revit element, for a delete-and-check style
 * cleanup. One path takes Revit's dependent elements for a single id, wraps each as an
 * ElementAndRelationDetail, adds extra related items from helper lookups, then marks some user
 * elements as passed depending on what kind of element is inspected. A second path runs the rule
 * sets from RevitKBRuleFactory for many property items, records passing consumers in the shared
 * ElementRelationInfoStore and marks each set complete. The ladder methods find families that
 * reach an element indirectly, through a material or subcategory. Progress dialogs report the
 * scans and let the user cancel.
 */
using Autodesk.Revit.DB;
using System.Linq;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using Soap.ProgressDialogs;

namespace Soap.RevitKnowledgebase
{
	public partial class RevitKBManager
    {
        /// <summary>
        /// Returns the dependents of one element as relation entries with default details; the out
        /// values pass through what GetDependentElements reports about lists it could not complete.
        /// </summary>
        public static List<ElementAndRelationDetail> GetDeleteAndCheckElementRelations(Document document, ElementId elementIdToInspect, out bool isIncompleteList, out IList<ElementId> elementWithIncompleteResults)
        {

            // Distinct drops repeated ids so each dependent gets at most one entry before the
            // extra lookups run.
            var result = Soap.Utils.RevitUtils.GetDependentElements(document, new List<ElementId>() { elementIdToInspect }, true, out isIncompleteList, out elementWithIncompleteResults)
                ?.Distinct();

            List<ElementAndRelationDetail> returnRelationDetailList = new List<ElementAndRelationDetail>();

            foreach (ElementId item in result)
            {
                // Each dependent starts with a default RelationDetail; a null from Create leaves
                // that id out of the list.
                ElementAndRelationDetail relationDetail = ElementAndRelationDetail.Create(RelatedElementInfo.Create(document, item, true), RelationDetail.CreateDefault());
                if (relationDetail != null)
                    returnRelationDetailList.Add(relationDetail);
            }
            // Runs after the dependents are wrapped, because it both appends entries and changes
            // flags on the entries already in the list.
            AddToDeleteNCheckResults(document, elementIdToInspect, result, returnRelationDetailList);
            return returnRelationDetailList;
        }

        /// <summary>
        /// Adds related items that the dependent-element lookup does not report, then marks chosen
        /// entries as passed depending on the type of the inspected element. It changes
        /// returnRelationDetailList in place.
        /// </summary>
        private static void AddToDeleteNCheckResults(Document document, ElementId elementIdToInspect, IEnumerable<ElementId> results, List<ElementAndRelationDetail> returnRelationDetailList)
        {
            var element = document.GetElement(elementIdToInspect);

            // Families found through the family type are added with bucketable false, so their
            // usage is flagged invalid for bucketing; a null result from a helper skips its
            // ForEach.
            AddFamilyByFamilyType(document, element)?
                .ForEach(newId =>
                {
                    AddToElementAndRelationDetailList(document, returnRelationDetailList, newId, false);
                });

            // The category, face splitter and level type lookups also get the dependent ids, and
            // their additions stay bucketable.
            AddCategoryIdByGraphicsStyle(document, element, results)?
                .ForEach(newId =>
                    AddToElementAndRelationDetailList(document, returnRelationDetailList, newId, true));

            AddFaceSplitterByInstanceForMaterial(document, element, results)?
                .ForEach(newId =>
                    AddToElementAndRelationDetailList(document, returnRelationDetailList, newId, true));
                  

            AddLevelTypeForLinePattern(document, element, results)?
                .ForEach(newId =>
                    AddToElementAndRelationDetailList(document, returnRelationDetailList, newId, true));


            // For a shared parameter, text elements in the list count as passed by rules and by
            // delete-and-check and are set not replaceable.
            if (element is SharedParameterElement)
            {
                returnRelationDetailList.Where(x => x.RelatedElementInfo.MainObject is Autodesk.Revit.DB.TextElement).ToList()
                    .ForEach(x =>
                    {
                        // The chained assignment sets both IsPassedByRules and
                        // PassedByDeleteAndCheck to true.
                        x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                        x.RelationDetail.IsReplacable_Uncategoried = false;
                    });
            }
            

            // For a line pattern, both halftone-underlay and project-phase-information entries get
            // the same passed and not-replaceable marking.
            if (element is  LinePatternElement)
            {
                returnRelationDetailList
                   .Where(x => Soap.Utils.RevitUtils.IsHalftoneUnderlayElement(x.RelatedElementInfo?.MainObject as Element)).ToList()
                   .ForEach(x =>
                   {
                       x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                       x.RelationDetail.IsReplacable_Uncategoried = false;
                   });

                returnRelationDetailList
                   .Where(x => Soap.Utils.RevitUtils.IsProjectPhaseInformationElement(x.RelatedElementInfo?.MainObject as Element)).ToList()
                   .ForEach(x =>
                   {
                       x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                       x.RelationDetail.IsReplacable_Uncategoried = false;
                   });
            }

            // Fill patterns and materials mark only the project-phase-information entries.
            if (element is FillPatternElement)
            {
                returnRelationDetailList
                    .Where(x => Soap.Utils.RevitUtils.IsProjectPhaseInformationElement(x.RelatedElementInfo?.MainObject as Element)).ToList()
                    .ForEach(x =>
                    {
                        x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                        x.RelationDetail.IsReplacable_Uncategoried = false;
                    });
            }

            if (element is Material)
            {
                returnRelationDetailList
                    .Where(x => Soap.Utils.RevitUtils.IsProjectPhaseInformationElement(x.RelatedElementInfo?.MainObject as Element)).ToList()
                    .ForEach(x =>
                    {
                        x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                        x.RelationDetail.IsReplacable_Uncategoried = false;
                    });
            }
          

            // The category is looked up by the id value of the inspected element, so this branch
            // applies when that id names a category rather than an element.
            Category rootCategory = Soap.Utils.RevitUtils.GetCategoryOrNull(document, Soap.Extensions.Elements.GetIdValue(elementIdToInspect));

            // When the root is a line style parent category, schedule views in the list are marked
            // passed.
            if (rootCategory != null && Soap.Utils.RevitUtils.IsParentLineStyleCategory(rootCategory))
            {
                returnRelationDetailList
                    .Where(x => x.RelatedElementInfo.MainObject is Autodesk.Revit.DB.ViewSchedule).ToList()
                    .ForEach(x =>
                    {
                        x.RelationDetail.IsPassedByRules = x.RelationDetail.PassedByDeleteAndCheck = true;
                        x.RelationDetail.IsReplacable_Uncategoried = false;
                    });
            }
        }

        /// <summary>
        /// Appends one related item unless an entry with an equal RelatedElementInfo is already
        /// present, so repeated helper results give one entry.
        /// </summary>
        private static void AddToElementAndRelationDetailList(Document document, List<ElementAndRelationDetail> returnRelationDetailList, object newIdElementOrObject, bool bucketable)
        {
            RelatedElementInfo eleInfo = RelatedElementInfo.Create(document, newIdElementOrObject, true);
            // Equality uses RelatedElementInfoEqualityComparer.Instance against every existing
            // entry, a linear scan for each addition.
            if (!returnRelationDetailList.Any(existingId => RelatedElementInfoEqualityComparer.Instance.Equals(existingId.RelatedElementInfo, eleInfo)))
            {
                var eleAndRelDetail = ElementAndRelationDetail.Create(eleInfo, RelationDetail.CreateDefault());
                // Non-bucketable additions get SetUsageInvalidForBucketing on their new default
                // detail before it is stored.
                if (!bucketable)
                    eleAndRelDetail.RelationDetail.SetUsageInvalidForBucketing();

                returnRelationDetailList.Add(eleAndRelDetail);
            }
        }

        /// <summary>
        /// For each known user of usedElementInfo, asks GetFamiliesFromIndirectUsage for families
        /// behind that user and stores each new family as a relation to usedElementInfo. Returns
        /// only the entries it added in this call.
        /// </summary>
        public static List<ElementAndRelationDetail> GetIndirectFamilyUsingLadderApproach(Document document, Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, bool incomingOnly, ElementRelationInfoStore elementRelationInfoStore, RelatedElementInfo usedElementInfo, IEnumerable<RelatedElementInfo> relatedElementInfos)
        {
            List<ElementAndRelationDetail> returnValue = new List<ElementAndRelationDetail>();
            // ToList takes a snapshot of the user infos, so the source is enumerated once while
            // relations are added to the store inside the loop.
            foreach (RelatedElementInfo userElementInfo in relatedElementInfos.ToList())
            {
                var usage = GetFamiliesFromIndirectUsage(document, usedElementInfo, userElementInfo, documentEntityManager, elementRelationInfoStore, incomingOnly);

                if (usage != null)
                {
                    foreach (ElementAndRelationDetail familyRelationDetail in usage)
                    {
                        // An entry is stored and returned only when it passes both Any checks
                        // against the input infos and the entries added so far.
                        if (!relatedElementInfos
                            .Any(x => object.Equals(x, familyRelationDetail))
                            && !returnValue.Any(x => object.Equals(x.RelatedElementInfo, familyRelationDetail)))
                        {
                            // IsApplied is set to false before storing, so the stored relation is
                            // kept apart from relations that are applied.
                            familyRelationDetail.RelationDetail.IsApplied = false;
                            elementRelationInfoStore.AddRelation_INTEGRATED(document, familyRelationDetail.RelatedElementInfo, usedElementInfo, familyRelationDetail.RelationDetail);
                            returnValue.Add(ElementAndRelationDetail.Create(familyRelationDetail.RelatedElementInfo, familyRelationDetail.RelationDetail));
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Only two chains are followed: a fill pattern used by a material, and a material used by
        /// a subcategory. Example: fill pattern F used by material M returns the families that use
        /// M, which are then indirect users of F.
        /// </summary>
        public static IEnumerable<ElementAndRelationDetail> GetFamiliesFromIndirectUsage(
            Document document,
            RelatedElementInfo usedElementInfo,
            RelatedElementInfo userElementInfo,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly)
        {

            //Handle the case: fill pattern -> material, material -> subcategory
            if ((usedElementInfo is { }
                && usedElementInfo.PropertyType == MelreNix.Model.PropertyType.FillPattern
                && userElementInfo is { }
                && userElementInfo.PropertyType == MelreNix.Model.PropertyType.Material) ||
                (usedElementInfo is { }
                && usedElementInfo.PropertyType == MelreNix.Model.PropertyType.Material
                && userElementInfo is { }
                && userElementInfo.PropertyType == MelreNix.Model.PropertyType.Subcategory))
            {
                // The lookup runs on the user element, the material or subcategory, not on the
                // used element.
                return GetFamilyUsage(document, userElementInfo, documentEntityManager, elementRelationInfoStore, incomingOnly);
            }


            // Any other pair of property types gives an empty list, so the ladder adds nothing for
            // it.
            return new List<ElementAndRelationDetail>();
        }

        /// <summary>
        /// Lists the family consumers of one element by running the scoped consumer search with the
        /// ladder check on and keeping only family entries that pass filterForPassedORFamEntries.
        /// </summary>
        public static IEnumerable<ElementAndRelationDetail> GetFamilyUsage(Document document, RelatedElementInfo elementInfo, Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly)
        {

            if (elementInfo?.PropertyType is { })
            {
                // The element's DerivedId is the id to match, the document is treated as the main
                // document and the incomplete-list flag is discarded; each kept entry gets a
                // cloned RelationDetail.
                return GetConsumerElements_deleteForScope(elementInfo.PropertyType.Value, document, true, documentEntityManager, elementRelationInfoStore, incomingOnly, elementInfo?.RevitObject?.DerivedId, out _, true)
                    .Where(x => (x.RelatedElementInfo?.IsFamily ?? false) && RelationDetail.filterForPassedORFamEntries(x))
                    .Select(x => new ElementAndRelationDetail() { RelatedElementInfo = x.RelatedElementInfo, RelationDetail = x.RelationDetail.Clone() })
                    .ToList();
            }

            // Null when the element has no property type; the ladder method skips a null result.
            return null;
        }

        /// <summary>
        /// Wraps the set-based search and flattens its RelationResultList into a plain list.
        /// </summary>
        public static IEnumerable<RelationResult> GetConsumerElements_deleteForScope(
            PropertyType propertyType,
            Document document, bool isMainDocument,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly, ElementId elementIdToMatch,
            out bool isIncompleteList, bool withLadderCheck = false, System.Windows.Window ownerWindow = null, bool checkedForUserChoice = false)
        {
            List<RelationResult> allItems = new List<RelationResult>();
            var result = GetConsumerElements_deleteForScope_set(propertyType,
                document, isMainDocument, documentEntityManager, elementRelationInfoStore, incomingOnly, elementIdToMatch, out isIncompleteList,
                withLadderCheck, ownerWindow, checkedForUserChoice);


            // isIncompleteList is replaced with IsSetLimited only when the set has results;
            // otherwise it keeps the value set by the inner call.
            if (result?.RelationResultList?.Any() == true)
            {
                allItems.AddRange(result.RelationResultList);
                isIncompleteList = result.IsSetLimited;
            }

            return allItems.ToList();
        }

        /// <summary>
        /// Returns true only when family scanning was allowed and then finished without the user
        /// cancelling. Without permission it returns false and scans nothing.
        /// </summary>
        public static bool GetConsumerElement_LoadClassification(PropertyType propertyType,
            Document document, bool isMainDocument,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            ElementRelationInfoStore elementRelationInfoStore, ElementId elementIdToMatch,
            System.Windows.Window ownerWindow, bool checkedForUserChoice)
        {
            RelatedElementInfo elementInfo = RelatedElementInfo.Create(document, elementIdToMatch, true);
            var consumerResults = elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, elementInfo);

            // The short-circuit means the yes/no dialog is shown only when the caller has not
            // already checked the user's choice.
            bool allowScanningOnLoadClassification = (checkedForUserChoice || RevitKBManager.GetUserChoiceForLoadClassificationScanning());

            if (allowScanningOnLoadClassification)
            {
                var ppm = documentEntityManager.Context.UISettings;
                // The progress dialog goes on the shared UI settings, so later SetProgress and
                // cancel checks go through the same ppm.
                ppm.ProgressHelper = Soap.ProgressDialogs.ProgressViewHelper.SetupNewProgressDialog(ownerWindow,
                    Properties.Resources.ProjectCleanupProgressbar_Title,
                    "Analyzing Load Classification usage",
                    100, () =>
                    {
                        return true;
                    });
                ppm.SetDoubleProgressBar(true);
                ppm.SetProgress(null, "Scanning families", 5, 100);
                Soap.NewDocLoader.Explorer.GuardianProjectPropertyManager propertyManager = documentEntityManager.Context?.GuardianPropertyManager as Soap.NewDocLoader.Explorer.GuardianProjectPropertyManager;
                if (propertyManager != null)
                {
                    // Scans families only, not single-click items, and the filter keeps only model
                    // categories; the extra rule-based scans run after it.
                    propertyManager.Scan_SingleClickAndFamilies(doScanSingleClick: false, doScanFamilies: true, ownerWindow: null, hideProgressWindow: false,
                        categoryFilterFunc: (f) =>
                    {
                        return f == Autodesk.Revit.DB.CategoryType.Model;
                    });
                    propertyManager.SpecialCaseRuleBasedScans_onTopOfDnC();
                }

                // Cancellation is checked once after both scans, so a cancelled run still finishes
                // the scan calls that were in progress.
                if (ppm.IsCancelledByUser())
                {
                    ppm.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    return false;
                }
                else
                {
                    ppm.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();
                }

            }
            // Reached only when the user did not cancel, so this returns the permission flag.
            return allowScanningOnLoadClassification;
        }


        /// <summary>
        /// Shows a yes/no question and returns true for yes.
        /// </summary>
        public static bool GetUserChoiceForLoadClassificationScanning()
        {
            return Soap.MessageDialogs.MessageDialog.ShowYesNoDialog(Properties.Resources.ProjectCleanup_ConfirmLoadClassificationScanning, Soap.MessageDialogs.MessageDialogStyle.Question);
        }

        /// <summary>
        /// Same dialog pattern as the load classification question, with the shared parameter text.
        /// </summary>
        public static bool GetUserChoiceForSharedParameterScanning()
        {
            return Soap.MessageDialogs.MessageDialog.ShowYesNoDialog(Properties.Resources.ProjectCleanup_ConfirmSharedParameterScanning, Soap.MessageDialogs.MessageDialogStyle.Question);
        }

        /// <summary>
        /// Fills the store with consumers for many property items of one property type, skipping
        /// items whose sets are already complete. Results reach callers only through
        /// elementRelationInfoStore and its update event; the method returns nothing.
        /// </summary>
        public static void GetConsumerElements_deleteForScope_set_multiple(PropertyType propertyType,
            Document document, bool isMainDocument,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly, bool withLadderCheck,
            List<Soap.GuardianPropertyContract.IPropertyItem> allElementsToEvaluate, List<object> listOfValidEleOrCatsConsumer, System.Windows.Window ownerWindow)
        {
            bool cancelRequested = false;
            // Reassigning the parameter narrows the local list only; it keeps items with no set or
            // an incomplete set, plus items still needing the ladder check when withLadderCheck is
            // on.
            allElementsToEvaluate = allElementsToEvaluate
                .Select(x => new Tuple<Soap.GuardianPropertyContract.IPropertyItem, RelationDetailSet>(x,
                elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, RelatedElementInfo.Create(
                    document, x.GetElementOrCategoryId(), true))))
                .Where(y => y.Item2?.IsSetComplete != true || (withLadderCheck && !y.Item2.IsLadderCheckComplete))
                .Select(z => z.Item1)
                .ToList();

            int allElementsCount = allElementsToEvaluate.Count();
            if (allElementsCount > 0)
            {
                // The cancel callback only sets cancelRequested; the loop sees it at the next
                // item.
                var ppmScanUsage = Soap.ProgressDialogs.ProgressViewHelper.SetupNewProgressDialog(ownerWindow,
                  "Guardian",
                  "Scanning " + Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(propertyType) + " for usage",
                  100, () =>
                  {
                      cancelRequested = true;
                      return true;
                  });

                int i = 0;
                foreach (var propertyItem in allElementsToEvaluate)
                {
                    ElementId id = propertyItem.GetElementOrCategoryId();
                    List<ElementAndRelationDetail> listOfIdsConsumer = new List<ElementAndRelationDetail>();
                    RelatedElementInfo elementInfo = RelatedElementInfo.Create(document, id, true);
                    var consumerResults = elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, elementInfo);

                    bool isComplete = consumerResults?.IsSetComplete == true;
                    // i++ passes the value before incrementing, so the first item reports 0 of
                    // allElementsCount.
                    ppmScanUsage.SetProgress(null, propertyItem.Caption, i++, allElementsCount);

                    // The progress update happens before the cancel check, so the item shown when
                    // the user cancels is not processed.
                    if (cancelRequested)
                    {
                        break;
                    }
                    // The set is read again here, after the filter, because earlier iterations may
                    // have filled it.
                    if (!isComplete || (withLadderCheck && consumerResults.IsLadderCheckComplete == false))
                    {

                        // System families skip the rules and the ladder but are still marked
                        // complete below.
                        if (propertyType != MelreNix.Model.PropertyType.SystemFamily)
                        {
                            if (!isComplete)
                            {
                                // LineStyle is replaced by Subcategory on the parameter itself, so
                                // the rules for this and all later items are subcategory rules.
                                if (propertyType == MelreNix.Model.PropertyType.LineStyle)
                                {
                                    propertyType = MelreNix.Model.PropertyType.Subcategory;
                                }

                                object propertyElement = null;
                                propertyElement = Soap.Utils.RevitUtils.GetElementOrCategory(document, id);
                                // Rules that prefer group processing, apply to delete-and-check
                                // and accept this property element are set aside and not run here.
                                var allApplicableRules = RevitKBRuleFactory.GetKBRules(document, propertyType);
                                var groupProcessingSet = allApplicableRules.Where(x => x.PreferGroupProcessingForUserElement && x.CandidateForDeleteAndCheckApproach)
                                    .Where(x => x.GroupProcessingPropertyElementApplicabilityFilterFunc(propertyElement))
                                    .ToList();

                                // The remaining rules split by consumer type: rules whose consumer
                                // is an Element or Category get listOfValidEleOrCatsConsumer, the
                                // others run without it.
                                var remainingSettings = allApplicableRules.Except(groupProcessingSet).ToList();

                                var remainingSettingsOtherThenCatOrEle = remainingSettings.Where(x => !typeof(Element).IsAssignableFrom(x.ConsumerObjectType) && !typeof(Category).IsAssignableFrom(x.ConsumerObjectType)).ToList();

                                foreach (var rule in remainingSettings.Except(remainingSettingsOtherThenCatOrEle).ToList())
                                {
                                    listOfIdsConsumer.AddRange(rule.GetConsumerElements(id, document, isMainDocument,
                                        documentEntityManager, incomingOnly, listOfValidEleOrCatsConsumer));
                                }

                                foreach (var rule in remainingSettingsOtherThenCatOrEle)
                                {
                                    listOfIdsConsumer.AddRange(rule.GetConsumerElements(id, document, isMainDocument,
                                        documentEntityManager, incomingOnly));
                                }

                                // Each candidate in listOfValidEleOrCatsConsumer is judged against
                                // the consumers the rules returned for this id.
                                foreach (var item in listOfValidEleOrCatsConsumer)
                                {
                                    // If the the object cannot be a consumer, then nevermind
                                    ElementAndRelationDetail relationDetail = ElementAndRelationDetail.Create(RelatedElementInfo.Create(document, item, true), RelationDetail.CreateDefault());

                                    // Invalid entries skip the checks and keep the IsPassedByRules
                                    // of their default detail.
                                    if (!relationDetail.RelationDetail.IsInvalidEntry)
                                    {
                                        if (!relationDetail.RelatedElementInfo.IsFamily)
                                        {
                                            ElementId consumerIdOrCatId =
                                                Soap.Utils.RevitUtils.GetIdIfElementOrCategory(relationDetail.RelatedElementInfo.MainObject);

                                            if (consumerIdOrCatId != null)
                                            {
                                                // A non-family candidate passes when some rule
                                                // result has the same id or category id; otherwise
                                                // it is set to fail unless delete-and-check already
                                                // passed it.
                                                if (listOfIdsConsumer.Any(x => Soap.Utils.RevitUtils.GetIdIfElementOrCategory(x.RelatedElementInfo.MainObject) == consumerIdOrCatId))
                                                {
                                                    relationDetail.RelationDetail.IsPassedByRules = true;
                                                }
                                                else if (!relationDetail.RelationDetail.PassedByDeleteAndCheck)
                                                {
                                                    relationDetail.RelationDetail.IsPassedByRules = false;
                                                }
                                            }
                                        }
                                        else
                                        {

                                            // A family passes only when none of its symbol ids
                                            // equals the item being scanned; a family object that
                                            // is not a Family passes directly.
                                            Autodesk.Revit.DB.Family fam = item as Autodesk.Revit.DB.Family;

                                            if (fam != null)
                                            {
                                                //Ensure the family does not contain the combination and then assign it
                                                if (!fam.GetFamilySymbolIds().Contains(id))
                                                {
                                                    relationDetail.RelationDetail.IsPassedByRules = true;
                                                }
                                            }
                                            else
                                            {
                                                relationDetail.RelationDetail.IsPassedByRules = true;
                                            }
                                        }

                                    }

                                    // Only passing entries are decorated for read-only cases and
                                    // stored as consumers of this item.
                                    if (relationDetail.RelationDetail.IsPassedByRules)
                                    {
                                        DecorateUserItemForElementLevelReadOnlySituation(document, relationDetail, (item as Element)?.Id);

                                        elementRelationInfoStore?.AddRelation_INTEGRATED(document, relationDetail.RelatedElementInfo, elementInfo, relationDetail.RelationDetail);
                                    }
                                }

                            }


                            // The ladder runs on the consumers already in the set and then sets
                            // IsLadderCheckComplete, so it is not repeated for this item.
                            if (withLadderCheck && consumerResults.IsLadderCheckComplete == false)
                            {
                                GetIndirectFamilyUsingLadderApproach(document, documentEntityManager, incomingOnly,
                                    elementRelationInfoStore, elementInfo, consumerResults.RelationResultList.Select(x => x.RelatedElementInfo));
                                consumerResults.IsLadderCheckComplete = true;
                            }
                        }
                        // The set is marked complete and listeners get the item's UPI with the
                        // updated set.
                        consumerResults.IsSetComplete = true;
                        elementRelationInfoStore?.RaiseElementConsumerListUpdatedEvent(elementInfo?.RevitObject?.UPI, consumerResults);
                    }
                }

                // After a cancel the loop has stopped early, so items after it keep their
                // incomplete sets for a later run.
                if (cancelRequested)
                {
                    ppmScanUsage.ProgressViewModel.SetProcessSuccessFullyCancelled();
                    return;
                }
                else
                {
                    ppmScanUsage.ProgressViewModel.SetProcessSuccessFullyFinished();
                }
            }

        }
    }
}
