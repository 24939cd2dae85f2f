/*
 * Finds shared parameters among the given element ids whose consumer scan is incomplete, scans
 * them, and then refreshes the families that consume them.
 * GetConsumerElements_deleteForScope_set_processInGroup filters the ids to shared parameters and
 * looks up each one's relation overview in the ElementRelationInfoStore. For each incomplete
 * overview it runs a scan and collects the families listed as consumers. Each such family is
 * opened for editing, given and then stripped of a transient type, and loaded back. The old-to-new
 * ids are then handed to the entity manager and the relation store, with all of this run inside
 * one TransactionGroup. GetUserChoiceFor_ConsumerElements_deleteForScope_set_processInGroup uses
 * the same completeness test to decide whether to ask the user first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap;
using Soap.LoadIntersepter;
using Soap.NewDocLoader;
using Soap.NewDocLoader.DocumentLevel;
using Soap.ProgressDialogs;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        /// <summary>
        /// Ids that do not resolve to a shared parameter are dropped first, so a list without any
        /// yields true. Otherwise it returns true without asking when every overview is complete or
        /// checkedForUserChoice is set, and only then falls through to
        /// GetUserChoiceForSharedParameterScanning, whose answer becomes the result.
        /// </summary>
        public static bool GetUserChoiceFor_ConsumerElements_deleteForScope_set_processInGroup(Document document,
            ElementRelationInfoStore elementRelationInfoStore, List<ElementId> listOfElementIdsToMatch, bool checkedForUserChoice = false)
        {
            var listOfRelatedElementInfo = listOfElementIdsToMatch
                .Select(elementIdToMatch => RelatedElementInfo.Create(document, elementIdToMatch))
                .Where(x => x.PropertyType == PropertyType.SharedParameter)
                .ToList();
            var relationDetailSetList = listOfRelatedElementInfo?.Select(x => elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document,
                x)).ToList();

            var relationOverviewList =
                listOfRelatedElementInfo?.Select(x => elementRelationInfoStore.GetRelationOverview(x)).ToList();
            // An overview counts as incomplete when it is null, has no integrated consumer set, or
            // its IsSetComplete is anything but true.
            var isIncompleteList = relationOverviewList?.Where(x => x?.ConsumerSet_INTEGRATED?.IsSetComplete != true)
                .ToList()
                .Any();
            // Short-circuit order matters: the prompt is reached only when an incomplete overview
            // exists and no earlier choice was passed in.
            return (isIncompleteList != true || checkedForUserChoice ||
                    GetUserChoiceForSharedParameterScanning());
        }

        /// <summary>
        /// Scans each incomplete shared parameter's consumers, then fixes the families they list.
        /// isIncompleteList ends true when any single scan reports an incomplete result.
        /// progressHelper may be null, in which case no progress is shown.
        /// </summary>
        public static void GetConsumerElements_deleteForScope_set_processInGroup(Document document,
            bool isMainDocument,
            DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationInfoStore,
            bool incomingOnly,
            List<ElementId> listOfElementIdsToMatch, out bool isIncompleteList, ProgressViewHelper progressHelper,
            bool withLadderCheck = false, System.Windows.Window ownerWindow = null)
        {
            // Assigned first so the out parameter has a value on the path where no overview is
            // incomplete and the method does nothing else.
            isIncompleteList = false;
            var listOfRelatedElementInfo = listOfElementIdsToMatch
                .Select(elementIdToMatch => RelatedElementInfo.Create(document, elementIdToMatch))
                .Where(x => x.PropertyType == PropertyType.SharedParameter)
                .ToList();
            var relationDetailSetList = listOfRelatedElementInfo?.Select(x => elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document,
                x)).ToList();

            var relationOverviewList =
                listOfRelatedElementInfo?.Select(x => elementRelationInfoStore.GetRelationOverview(x)).ToList();
            var incompleteRelationOverviewList = relationOverviewList?.Where(x => x?.ConsumerSet_INTEGRATED?.IsSetComplete != true)
                .ToList();
            if (incompleteRelationOverviewList != null && incompleteRelationOverviewList.Any())
            {
                // Every scan and family reload below runs inside this group so the whole cleanup
                // ends as one undo entry.
                using (TransactionGroup tGroup = new TransactionGroup(document))
                {
                    tGroup.Start("Guardian Cleanup (Do not undo)");
                    List<Tuple<ElementId, RelationOverview>> processedList = new List<Tuple<ElementId, RelationOverview>>();
                    int counter = 0;
                    int totalCount = incompleteRelationOverviewList.Count();
                    if (progressHelper != null)
                    {
                        // The counter starts at 0 and is pre-incremented before each report, so
                        // three items show 1/3, 2/3, 3/3.
                        progressHelper.SetProgress("Scanning properties", "", 0, totalCount);
                    }
                    foreach (var incompleteRelationOverview in incompleteRelationOverviewList)
                    {
                        if (progressHelper != null)
                        {
                            progressHelper.SetProgress("Scanning properties", 
                                incompleteRelationOverview?.ElementInfo.RevitObject?.GetName(), ++counter, totalCount);
                        }
                        if (incompleteRelationOverview?.ElementInfo.PropertyType != null)
                        {
                            var derivedId = incompleteRelationOverview.ElementInfo?.RevitObject?.DerivedId;
                            // Only overviews whose derived id still resolves to a
                            // SharedParameterElement are scanned and remembered; the rest get
                            // neither a scan nor a family fix.
                            if (derivedId != null && document.GetElement(derivedId) is SharedParameterElement)
                            {
                                GetConsumerElements_deleteForScope_set(
                                    incompleteRelationOverview.ElementInfo.PropertyType.Value,
                                    document, isMainDocument, documentEntityManager, elementRelationInfoStore,
                                    incomingOnly, derivedId, out var isInComplete, false, ownerWindow, true);
                                if (isInComplete)
                                {
                                    isIncompleteList = true;
                                }
                                // Pairs the parameter id with its overview so the family pass can
                                // tell which parameters each family consumes.
                                processedList.Add(new Tuple<ElementId, RelationOverview>(derivedId, incompleteRelationOverview));
                            }
                        }
                    }
                    // For each processed parameter, lists the derived ids of entries marked
                    // IsFamily in its integrated consumer set, read after the scan loop has run.
                    var familyFamIdList = processedList.Select(x => new Tuple<ElementId, List<ElementId>>(x.Item1,
                            x.Item2.ConsumerSet_INTEGRATED.RelationResultList.Where(y => y.RelatedElementInfo.IsFamily).Select(
                                y => y.RelatedElementInfo.RevitObject?.DerivedId).ToList()))
                        .ToList();
                    // Flattens those lists and drops null ids and duplicates, so a family consumed
                    // by several parameters is fixed only once.
                    var famIdList = familyFamIdList.SelectMany(x => x.Item2).WhereNN().Distinct().ToList();
                    counter = 0;
                    totalCount = famIdList.Count();
                    if (progressHelper != null)
                    {
                        progressHelper.SetProgress("Fixing families", "", 0, totalCount);
                    }
                    foreach (var familyId in famIdList)
                    {
                        // Advances even for ids that are not a Family, so the progress position
                        // stays in step with famIdList's count.
                        counter++;
                        if (document.GetElement(familyId) is Family family)
                        {
                            if (progressHelper != null)
                            {
                                progressHelper.SetProgress("Fixing families",
                                    family.Name, counter, totalCount);
                            }
                            // Gathers every processed parameter whose consumer list holds this
                            // family; if parameters P1 and P2 both list family F, F is fixed once
                            // with [P1, P2].
                            var sharedParameterList = familyFamIdList.Where(x => x.Item2.Contains(familyId))
                                .Select(y => (document.GetElement(y.Item1) as SharedParameterElement))
                                .WhereNN().ToList();
                            FixAnnotationFamiliesForDnCSideEffects(document, family, sharedParameterList, documentEntityManager, elementRelationInfoStore);
                        }
                    }
                    // Merges all transactions committed inside the group into a single undo step
                    // in the project.
                    tGroup.Assimilate();
                }
            }
        }

        /// <summary>
        /// Returns early for a null, invalid or non-editable family. Otherwise it edits the family,
        /// adds and deletes a transient type, and loads the family back into the project. The id
        /// pairs for the family and its symbols are then passed on so holders of the old ids can
        /// update.
        /// </summary>
        private static void FixAnnotationFamiliesForDnCSideEffects(Document document, Family family, List<SharedParameterElement> sharedParameterList, DocumentEntityManagerBase dem, ElementRelationInfoStore elementRelationInfoStore)
        {
            if (family == null)
            {
                return;
            }
            if (!family.IsValidObject)
            {
                return;
            }
            if (!family.IsEditable)
            {
                return;
            }
            bool hadToRegisterThisTime = false;
            // Registers failure handling only when no caller has set the global flag;
            // hadToRegisterThisTime lets the outer finally undo only what this call did, so a
            // nested call leaves an outer registration in place.
            if (!Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP)
            {
                Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = true;
                hadToRegisterThisTime = true;
                FailureUtils.RegisterForFailureHandling(document.Application);
            }
            try
            {
                // Captured before editing so names can be matched to the ids returned after the
                // reload.
                var oldTypeIdNameTuples = GetFamilySymbol(document, family);
                var familyName = family.Name;
                // Checked before EditFamily so the finally block knows whether to leave the family
                // document open.
                var wasOpenInRevitUI = RevitUtils.IsFamilyOpenInRevitUI(document, familyName);
                using (var famDoc = document.EditFamily(family))
                {
                    try
                    {
                        if (sharedParameterList.Any(
                                x => true))
                        {
                            /* ------- Adding and deleting a transient type forces the family
                             * to refresh its parameter values before it is reloaded. */
                            using (Transaction t = new Transaction(famDoc))
                            {
                                t.Start("Adding Parameter");
                                // A family with no types gets one named after the document, so
                                // there is a current type to remember and restore.
                                if (famDoc.FamilyManager.Types.Size == 0)
                                {
                                    famDoc.FamilyManager.NewType(famDoc.Title);
                                }
                                var ft = famDoc.FamilyManager.CurrentType;
                                // A unique name keeps NewType from colliding with a type that
                                // already exists in the family.
                                var transientFamilyTypeName = GetUniqueTypeName(famDoc.FamilyManager, "TransientTypeNotForUse");
                                // NewType makes the new type current, so DeleteCurrentType removes
                                // exactly that transient type before the remembered type is set
                                // back.
                                famDoc.FamilyManager.NewType(transientFamilyTypeName);
                                famDoc.FamilyManager.DeleteCurrentType();
                                famDoc.FamilyManager.CurrentType = ft;
                                t.Commit();
                            }

                            FamilyLoadOptions famLoadOpts = new FamilyLoadOptions();
                            // Loads the edited family back into the project; its symbol ids are
                            // then read again from the returned family.
                            var family2 = famDoc.LoadFamily(document, (IFamilyLoadOptions)famLoadOpts);
                            var typeIdNameTuple2 = GetFamilySymbol(document, family2);
                            // Every resulting pair is tagged ExternalFamily, whether it is the
                            // family itself or one of its symbols.
                            var newIdTupleList = GetOldNewIdTuple(PropertyType.ExternalFamily,
                                oldTypeIdNameTuples, typeIdNameTuple2);
                            (dem as RevitDocumentEntityManager)?.HandlePropertyDataObjectReplaced(document, newIdTupleList);
                            elementRelationInfoStore?.HandleDataObjectReplaced(document, newIdTupleList);
                        }
                    }
                    finally
                    {
                        // A family that was open in the UI beforehand is left open; otherwise the
                        // temporary family document is closed without saving.
                        if (!wasOpenInRevitUI)
                        {
                            famDoc.Close(false);
                        }
                    }
                }
            }
            finally
            {
                if (hadToRegisterThisTime)
                {
                    Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP = false;
                    FailureUtils.UnregisterForFailureHandling(document.Application);
                }
            }
        }

        /// <summary>
        /// Returns the family's own id and name first, then each symbol id that resolves to a
        /// FamilySymbol; GetOldNewIdTuple relies on the family sitting at index 0.
        /// </summary>
        private static List<Tuple<ElementId, string>> GetFamilySymbol(Document document, Family family)
        {
            List<Tuple<ElementId, string>> ret = new List<Tuple<ElementId, string>>();
            ret.Add(new Tuple<ElementId, string>(family.Id, family.Name));
            foreach (var famSymbolId in family.GetFamilySymbolIds())
            {
                if (document.GetElement(famSymbolId) is FamilySymbol famSymbol)
                {
                    ret.Add(new Tuple<ElementId, string>(famSymbolId, famSymbol.Name));
                }
            }
            return ret;
        }

        /// <summary>
        /// Pairs old and new ids by exact, case-sensitive name; the first entry of each list (the
        /// family) is paired only with the other first entry. A new item with no old name match
        /// is left out. With duplicate old names, the first one wins. Every pair is tagged with the
        /// given property type.
        /// </summary>
        private static List<Tuple<PropertyType, ElementId, ElementId>> GetOldNewIdTuple(
            PropertyType propertyType,
            List<Tuple<ElementId, string>> oldTuples,
            List<Tuple<ElementId, string>> newTuples)
        {
            List<Tuple<PropertyType, ElementId, ElementId>> ret
                = new List<Tuple<PropertyType, ElementId, ElementId>>();
            foreach (var newTuple in newTuples)
            {
                // Compares by reference so only the first tuple is the family entry. Example: old
                // [(F1,"Door"), (S1,"A"), (S2,"B")] and new [(F2,"Door"), (S3,"A"), (S4,"C")] give
                // (F1,F2) and (S1,S3), and S4 is dropped.
                var isFamilyEntry = ReferenceEquals(newTuple, newTuples[0]);
                var matchingItem =
                    oldTuples.Where((x, i) => (i == 0) == isFamilyEntry)
                        .FirstOrDefault(x => string.Equals(x.Item2, newTuple.Item2));
                if (matchingItem != null)
                {
                    ret.Add(new Tuple<PropertyType, ElementId, ElementId>(propertyType, matchingItem.Item1,
                        newTuple.Item1));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns typeName itself when no type has it, else the first free "typeName (n)" counting
        /// up from 1; with "X" and "X (1)" taken it returns "X (2)". Matching is exact and
        /// case-sensitive.
        /// </summary>
        private static string GetUniqueTypeName(FamilyManager familyManager, string typeName)
        {
            var matchingType = GetMatchingType(familyManager, typeName);
            if (matchingType == null)
            {
                return typeName;
            }
            int expIdx = 1;
            string newTypeName;
            FamilyType ret = null;
            do
            {
                newTypeName = $"{typeName} ({expIdx++})";
                ret = GetMatchingType(familyManager, newTypeName);
            } while (ret != null);
            return newTypeName;
        }

        private static FamilyType GetMatchingType(FamilyManager familyManager, string typeName)
        {
            // Walks the types in order and returns the first whose name matches exactly, or null
            // when none does.
            foreach (FamilyType ftype in familyManager.Types)
            {
                if (string.Equals(ftype.Name, typeName))
                {
                    return ftype;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at the family's first symbol and returns true when that symbol has any
        /// parameter named like the shared parameter's definition; the match is by name alone, and
        /// a family with no symbols gives false.
        /// </summary>
        private static bool DoesTypeParamsHaveAMatchingSharedParameter(Document document, Family family, SharedParameterElement sharedParameter)
        {
            var famSymbolId = family?.GetFamilySymbolIds()?.FirstOrDefault();
            if (famSymbolId != null)
            {
                if (document.GetElement(famSymbolId) is FamilySymbol famSymbol)
                {
                    if (famSymbol.GetParameters(sharedParameter.GetDefinition()?.Name)?.Any() == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }


}
