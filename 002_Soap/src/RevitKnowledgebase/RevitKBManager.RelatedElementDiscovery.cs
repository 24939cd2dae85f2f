/*
 * Builds, caches and returns the set of elements that consume or depend on one Revit element, for
 * a given property type. The result for the element is read from the ElementRelationInfoStore.
 * Relations are computed only when that set is not yet complete, or when a ladder check is
 * requested and still pending. A delete-and-check pass supplies candidate related elements,
 * knowledge-base rules run against those candidates, and each candidate's RelationDetail is
 * reconciled with the rule results before it is written back to the store. Flags set here on the
 * shared result object (IsSetComplete, IsSetLimited and IsLadderCheckComplete) decide whether
 * later calls recompute the set or reuse it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Utils;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;
using ElementType = Autodesk.Revit.DB.ElementType;
using FailureDefinition = Autodesk.Revit.DB.FailureDefinition;
using UIFramework;
using Binding = Autodesk.Revit.DB.Binding;
using Category = Autodesk.Revit.DB.Category;
using CategoryType = Autodesk.Revit.DB.CategoryType;
using Document = Autodesk.Revit.DB.Document;
using File = System.IO.File;
using Form = System.Windows.Forms.Form;
using Guid = System.Guid;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Reference = Autodesk.Revit.DB.Reference;
using System.Windows;
using System.Windows.Media;
using Soap.RevitKnowledgebase;
using Newtonsoft.Json.Linq;
using Soap.GuardianPropertyContract;
using MelreNix.Model;
using Autodesk.Revit.DB.Architecture;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        #region Related Element Discovery Machenism
        /// <summary>
        /// This method returns a list of related elements of a given element-id plus all downstream/consumer elements for the given element
        /// Wrapping the integrated function for multiple missions
        /// makes sure the consumer element list is created and updated also makes sure the ladder check complements are completed
        /// this method will be automatically triggered when a query for RelatedElementInfo comes
        /// </summary>
        /// <param name="incomingOnly"> whether to get incoming related elements only </param>
        public static RelationDetailSet GetConsumerElements_deleteForScope_set(PropertyType propertyType,
            Document document,
            bool isMainDocument,
            Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager,
            ElementRelationInfoStore elementRelationInfoStore,
            bool incomingOnly, ElementId elementIdToMatch, out bool isIncompleteList, bool withLadderCheck = false, System.Windows.Window ownerWindow = null, bool checkedForUserChoice = false)
        {
            // The queried element is wrapped once and passed as the user element to every
            // AddRelation_INTEGRATED call below, so each relation stored here points back to it.
            var user_element = RelatedElementInfo.Create(document, elementIdToMatch);

            // The store returns its existing result for this element. That object's flags decide
            // whether any work is redone, and the same object is changed and returned at the end.
            var result = elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, user_element);

            if (propertyType == PropertyType.ViewTemplate)
            {
                // View templates get an extra pass over several elements: the in-scope templates
                // are checked against a combined universe of views that can take a template and
                // view family types. Execution then still falls through to the general processing
                // below.
                var vtInfluenceableViews = documentEntityManager.ViewTemplate_InScope.ToList();
                var testViewInstances = ElementStore.GetAllViewInstances_thatCanHaveVT(document, true, documentEntityManager, incomingOnly);
                var testViewTypes = ElementStore.GetViewFamilyTypes(document, true, documentEntityManager, incomingOnly);
                // Both lists are cast to object so that view instances and view types can share
                // one list; Union also drops entries that compare equal.
                var universeSet = testViewInstances.Select(x => (object)x).ToList().Union(testViewTypes.Select(x => (object)x)).ToList();

                GetConsumerElements_deleteForScope_set_multiple(propertyType, document, isMainDocument, documentEntityManager, elementRelationInfoStore,
                     incomingOnly,
                     true,
                     vtInfluenceableViews,
                     universeSet, ownerWindow);
            }
            else if (propertyType == PropertyType.LoadClassification && document.GetElement(elementIdToMatch) is ElectricalLoadClassification)
            {
                // Electrical load classifications take a dedicated path and return early, so they
                // skip both the IsSetComplete flag and the update event raised at the end of this
                // method.
                if (!result.IsLadderCheckComplete)
                {
                    GetConsumerElement_LoadClassification(propertyType, document, isMainDocument, documentEntityManager, elementRelationInfoStore, elementIdToMatch, ownerWindow, checkedForUserChoice);
                }

                isIncompleteList = result.IsSetLimited;

                return result;
            }

            var elementAndRelations = new List<ElementAndRelationDetail>();

            // A null result is treated as a set that is not yet complete.
            bool isSetComplete = result?.IsSetComplete ?? false;

            IList<ElementId> ignoreAbleElementIds = null;

            // Ids collected here get their own consumer lookup after the main pass. System
            // families seed the list with the element itself, and ignorable ids from
            // delete-and-check are appended later.
            List<ElementId> deepReferedIndirectElementIds = new List<ElementId>();

            // Work runs when the set was never completed, or when the caller wants a ladder check
            // that has not run yet. For example, a completed set queried with withLadderCheck
            // false goes straight to the cached branch at the end.
            if (!isSetComplete || (withLadderCheck && !result.IsLadderCheckComplete))
            {
                if (propertyType == PropertyType.SystemFamily)
                {
                    // System families skip rule processing here. The element itself goes to
                    // GetConsumerElements in the loop over deep-referred ids further down,
                    // together with its dependent elements.
                    deepReferedIndirectElementIds.Add(elementIdToMatch);
                    isIncompleteList = false;
                }
                else if (propertyType == PropertyType.ExternalFamily && user_element.IsFamily)
                {
                    // For a family, ExternalFamily recurses once per family symbol so each type
                    // collects its own consumers. The children's incomplete flags are discarded,
                    // and the family itself reports a complete list.
                    isIncompleteList = false;

                    foreach (var familySymId in (document.GetElement(elementIdToMatch) as Family).GetFamilySymbolIds().ToList())
                    {
                        GetConsumerElements_deleteForScope_set(propertyType, document, isMainDocument,
                         documentEntityManager, elementRelationInfoStore,
                         incomingOnly,
                         familySymId, out bool incompleteLi, withLadderCheck, ownerWindow, false
                         );
                    }
                }
                else
                {
                    if (!isSetComplete)
                    {
                        if (propertyType == PropertyType.LineStyle)
                        {
                            // Line styles use the Subcategory rule set. The reassignment also
                            // changes the property type checks made later in this call.
                            propertyType = PropertyType.Subcategory;
                        }

                        object propertyElement = null;
                        #region temp code for new API removal
                        // The target can resolve to an Element or to a Category, so it is held as
                        // object and tested with type checks below.
                        propertyElement = RevitUtils.GetElementOrCategory(document, elementIdToMatch);

                        var kbFullApplicabilityList = RevitKBRuleFactory.GetKBRules(document, propertyType);

                        // Group-base rules are those that prefer group processing, are
                        // delete-and-check candidates, and whose filter accepts this property
                        // element. They run separately and are removed from the main list so that
                        // no rule runs twice.
                        var groupBaseRules = kbFullApplicabilityList.Where(x => x.PreferGroupProcessingForUserElement && x.CandidateForDeleteAndCheckApproach)
                            .Where(x => x.GroupProcessingPropertyElementApplicabilityFilterFunc(propertyElement)).ToList();

                        kbFullApplicabilityList = kbFullApplicabilityList.Except(groupBaseRules).ToList();

                        #region new scheme for old rules created over the categories
                        // Rules whose consumer type is neither an Element nor a Category are split
                        // off. Later they run without the delete-and-check candidate list.
                        var kbApplicabilityList_definitionChanged = kbFullApplicabilityList.Where(x => !typeof(Element).IsAssignableFrom(x.ConsumerObjectType) &&
                        !typeof(Category).IsAssignableFrom(x.ConsumerObjectType)).ToList();

                        kbFullApplicabilityList = kbFullApplicabilityList.Except(kbApplicabilityList_definitionChanged).ToList();
                        #endregion

                        // The cast gives null for anything that is not a family symbol, and the
                        // special-case check receives that null as it is.
                        bool useDepth = CheckoutRelatedElementsForSpecialCases(document, propertyElement as FamilySymbol);

                        List<ElementAndRelationDetail> relatedElements = null;

                        // Delete-and-check is the only source of candidates. When this path is not
                        // taken, the list stays empty, the result is flagged incomplete, all rule
                        // processing is skipped, and ignoreAbleElementIds stays null.
                        if (useDepth)
                        {
                            relatedElements = GetDeleteAndCheckElementRelations(document, elementIdToMatch, out isIncompleteList, out ignoreAbleElementIds);

                            foreach (var toBeChanged in relatedElements)
                            {
                                // Each candidate found by delete-and-check is marked with the
                                // lightweight ignore rules against the user element before any
                                // rule results are compared.
                                MarkIgnoreElement_pureDeleteOnlyLightWeight(document, toBeChanged.RelatedElementInfo, user_element, toBeChanged.RelationDetail);
                            }
                        }
                        else
                        {
                            relatedElements = new List<ElementAndRelationDetail>();
                            isIncompleteList = true;
                        }

                        // Runs after the delete-and-check pass and before the candidates are read
                        // again, so the entity manager re-resolves any elements it holds as
                        // invalidated.
                        documentEntityManager.ReReferInvalidatedElements(document);

                        // Pattern elements have their indirect view usages trimmed; the two flags
                        // tell the reducer whether the target is a fill pattern or a line pattern.
                        relatedElements = ReduceIndirectViewUsageForPatterns(document, elementIdToMatch, user_element, relatedElements, propertyElement is FillPatternElement, propertyElement is LinePatternElement);

                        if (!isIncompleteList)
                        {
                            #region group process
                            // Only valid entries with a resolved Revit object become rule
                            // candidates; each is turned into an element or category through its
                            // DerivedId.
                            var relatedElementIds = relatedElements.Where(x => !x.RelationDetail.IsInvalidEntry && x.RelatedElementInfo.RevitObject != null).Select(x => x.RelatedElementInfo.RevitObject.DerivedId);

                            var relatedElementOrCategories = relatedElementIds.Select(x => RevitUtils.GetElementOrCategory(document, x)).ToList();

                            bool incompletedGroupSpecial;

                            IList<ElementId> applicableIds = new List<ElementId>();

                            // Group-base rules run first against the candidates. They return the
                            // ids they applied to and can report that their own result is
                            // incomplete.
                            elementAndRelations.AddRange(GetConsumerElementsForGroupBaseRules(groupBaseRules, elementIdToMatch, document, isMainDocument,
                                documentEntityManager, incomingOnly, out incompletedGroupSpecial,
                                out applicableIds,
                                relatedElementOrCategories));

                            if (!isIncompleteList && incompletedGroupSpecial)
                            {
                                isIncompleteList = incompletedGroupSpecial;
                            }

                            // This block is reached only through the delete-and-check path, so
                            // ignoreAbleElementIds already holds that call's out value. The ids
                            // the group rules applied to are merged in and then handled by the
                            // deep-referred loop later.
                            ignoreAbleElementIds = ignoreAbleElementIds.Union(applicableIds).ToList();

                            // If the group rules reported incompleteness, the remaining rules do
                            // not run and the limited branch further down handles the candidates
                            // instead.
                            if (!isIncompleteList)
                            {
                                foreach (var item in kbFullApplicabilityList)
                                {
                                    // Ordinary rules receive the candidate list, while the
                                    // definition-changed rules get null candidates and search on
                                    // their own.
                                    elementAndRelations.AddRange(item.GetConsumerElements(elementIdToMatch, document, isMainDocument,
                                    documentEntityManager, incomingOnly, relatedElementOrCategories, null));
                                }

                                foreach (var item in kbApplicabilityList_definitionChanged)
                                {
                                    elementAndRelations.AddRange(item.GetConsumerElements(elementIdToMatch, document, isMainDocument,
                                    documentEntityManager, incomingOnly, null, null));
                                }
                                #endregion

                                #region child mentioned pass-on
                                // Each delete-and-check candidate is reconciled with the rule
                                // results. A non-family candidate whose id matches a rule result
                                // inherits that rule's relation through AndFrom and is passed. A
                                // special case is passed without a match. A candidate that neither
                                // matched nor passed delete-and-check is failed.
                                foreach (var relatedElement in relatedElements)
                                {
                                    if (!relatedElement.RelationDetail.IsInvalidEntry)
                                    {
                                        if (!relatedElement.RelatedElementInfo.IsFamily)
                                        {
                                            var elementOrCat = RevitUtils.GetIdIfElementOrCategory(relatedElement.RelatedElementInfo.MainObject);

                                            if (elementOrCat != null)
                                            {
                                                ElementAndRelationDetail existingOne = elementAndRelations.FirstOrDefault(
                                                    x => RevitUtils.GetIdIfElementOrCategory(x.RelatedElementInfo.MainObject) == elementOrCat);

                                                if (existingOne != null)
                                                {
                                                    relatedElement.RelationDetail.AndFrom(existingOne.RelationDetail);
                                                    relatedElement.RelationDetail.IsPassedByRules = true;
                                                }
                                                else if (IsSpecialCaseForIncludingDeleteAndCheck(relatedElement))
                                                {
                                                    relatedElement.RelationDetail.IsPassedByRules = true;
                                                }
                                                else if (!relatedElement.RelationDetail.PassedByDeleteAndCheck)
                                                {
                                                    relatedElement.RelationDetail.IsPassedByRules = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A family candidate is passed unless it owns the
                                            // queried symbol. For a family with symbols A and B,
                                            // querying A leaves its flag unchanged, while querying
                                            // a symbol C from another family passes it. Non-family
                                            // objects in this branch are always passed.
                                            var revitObject = relatedElement?.RelatedElementInfo?.RevitObject?.Element;
                                            var family = revitObject as Family;
                                            if (family != null)
                                            {
                                                if (!family.GetFamilySymbolIds().Contains(elementIdToMatch))
                                                {
                                                    relatedElement.RelationDetail.IsPassedByRules = true;
                                                }
                                            }
                                            else
                                            {
                                                relatedElement.RelationDetail.IsPassedByRules = true;
                                            }
                                        }
                                    }

                                    if (relatedElement.RelationDetail.IsPassedByRules)
                                    {
                                        // Only passed candidates are decorated for element-level
                                        // read-only situations.
                                        DecorateUserItemForElementLevelReadOnlySituation(document, relatedElement, elementIdToMatch);
                                    }

                                    // Every candidate, passed or failed, is written to the store
                                    // with its reconciled detail. The limited branch below writes
                                    // only the passed ones.
                                    elementRelationInfoStore?.AddRelation_INTEGRATED(document, relatedElement.RelatedElementInfo, user_element, relatedElement.RelationDetail);
                                }

                                MarkUsagesAsReadOnlyForSpecialCases(propertyElement, relatedElements);

                                // Rule results that delete-and-check did not find are stored too.
                                // Matching with RelatedElementInfoEqualityComparer keeps any
                                // candidate from being written twice.
                                foreach (var resultItem in elementAndRelations)
                                {
                                    var resultObjREI = resultItem.RelatedElementInfo;

                                    if (!relatedElements.Any(x => RelatedElementInfoEqualityComparer.Instance.Equals(x.RelatedElementInfo, resultObjREI)))
                                    {
                                        elementRelationInfoStore?.AddRelation_INTEGRATED(document, resultObjREI, user_element, resultItem.RelationDetail);
                                    }
                                }
                                #endregion
                            }
                        }

                        if (isIncompleteList)
                        {
                            // The limited marker is set on the shared result so that callers and
                            // later queries see the set as partial.
                            result.IsSetLimited = true;

                            #region child mentioned pass-on
                            // The same reconciliation runs here without the special-case
                            // inclusion. At this point elementAndRelations holds only what the
                            // group rules produced, or nothing.
                            foreach (var relatedElement in relatedElements)
                            {
                                if (!relatedElement.RelationDetail.IsInvalidEntry)
                                {
                                    if (!relatedElement.RelatedElementInfo.IsFamily)
                                    {
                                        var elementOrCat = RevitUtils.GetIdIfElementOrCategory(relatedElement.RelatedElementInfo.MainObject);

                                        if (elementOrCat != null)
                                        {
                                            ElementAndRelationDetail existingOne = elementAndRelations.FirstOrDefault(
                                                x => RevitUtils.GetIdIfElementOrCategory(x.RelatedElementInfo.MainObject) == elementOrCat);

                                            if (existingOne != null)
                                            {
                                                relatedElement.RelationDetail.AndFrom(existingOne.RelationDetail);
                                                relatedElement.RelationDetail.IsPassedByRules = true;
                                            }
                                            else if (!relatedElement.RelationDetail.PassedByDeleteAndCheck)
                                            {
                                                relatedElement.RelationDetail.IsPassedByRules = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        var revitObject = relatedElement?.RelatedElementInfo?.RevitObject?.Element;
                                        var family = revitObject as Family;
                                        if (family != null)
                                        {
                                            if (!family.GetFamilySymbolIds().Contains(elementIdToMatch))
                                            {
                                                relatedElement.RelationDetail.IsPassedByRules = true;
                                            }
                                        }
                                        else
                                        {
                                            relatedElement.RelationDetail.IsPassedByRules = true;
                                        }
                                    }
                                }

                                // In a limited set, only passed candidates reach the store.
                                if (relatedElement.RelationDetail.IsPassedByRules)
                                {
                                    DecorateUserItemForElementLevelReadOnlySituation(document, relatedElement, elementIdToMatch);
                                    elementRelationInfoStore?.AddRelation_INTEGRATED(document, relatedElement.RelatedElementInfo, user_element, relatedElement.RelationDetail);
                                }
                            }
                            #endregion
                        }

                        // Read-only marking for special cases is applied after reconciliation on
                        // both the complete and the limited paths.
                        MarkUsagesAsReadOnlyForSpecialCases(propertyElement, relatedElements);
                        #endregion
                    }
                    else
                    {
                        // An already complete set reuses the stored limited flag and goes straight
                        // to the ladder step.
                        isIncompleteList = result.IsSetLimited;
                    }

                    #region indirectconsumres and dep elements
                    // to avoid system families or system families nested in external families to be indirectly bond to something else that is not it
                    // to avoid scenario of loop recursion
                    if (propertyType == PropertyType.ViewTemplate || propertyType == PropertyType.ViewFilter
                        || propertyType == PropertyType.ExternalFamily
                        )
                    {
                        // Families under ExternalFamily were handled in their own branch, so here
                        // this covers other ExternalFamily targets such as their symbols.
                        result.IsLadderCheckComplete = true;
                    }

                    if (withLadderCheck && !result.IsLadderCheckComplete)
                    {
                        // The ladder approach looks for indirect family usage, starting from every
                        // relation currently in the result. The flag is then set so this search
                        // does not run again for the element.
                        GetIndirectFamilyUsingLadderApproach(document,
                           documentEntityManager, incomingOnly, elementRelationInfoStore,
                            user_element, result.RelationResultList.Select(x => x.RelatedElementInfo));
                        result.IsLadderCheckComplete = true;
                    }
                    #endregion
                }

                if (ignoreAbleElementIds != null)
                {
                    // Ignorable ids are appended through WhereNN so that each one gets its own
                    // consumer lookup.
                    deepReferedIndirectElementIds.AddRange(ignoreAbleElementIds.WhereNN());
                }

                if (deepReferedIndirectElementIds != null && deepReferedIndirectElementIds.Any())
                {
                    foreach (var item in deepReferedIndirectElementIds)
                    {
                        var elementItem = RelatedElementInfo.Create(document, item);

                        // Each id gets a GetConsumerElements lookup with ladder checking enabled.
                        // An incomplete answer marks that element's used set as limited in the
                        // store.
                        GetConsumerElements(propertyType, document, isMainDocument,
                                documentEntityManager, elementRelationInfoStore,
                                incomingOnly,
                                item, out bool incompleteList, true
                        );

                        if (incompleteList)
                        {
                            elementRelationInfoStore.MarkUsedSetAsLimited(elementItem);
                        }

                        #region for system families, we have the dependent element method added to R>C graph.
                        if (propertyType == PropertyType.SystemFamily)
                        {
                            // For system families, the elements Revit reports as dependent are
                            // added as relations on top of the rule results, with duplicates
                            // removed first.
                            var depElementIds = document?.GetElement(item)?.GetDependentElements(null);

                            if (depElementIds != null && depElementIds.Any())
                            {
                                depElementIds = depElementIds.Distinct().ToList();

                                foreach (var depElement in depElementIds)
                                {
                                    // The element is skipped when it appears in its own dependent
                                    // list. For example, an item with id value 1234 and dependents
                                    // 1234 and 5678 adds only 5678.
                                    if (depElement?.GetIdValue() != item?.GetIdValue())
                                    {
                                        var depRelationDetail = RelationDetail.CreateDefault();
                                        var depElementInfo = RelatedElementInfo.Create(document, depElement);

                                        // Each dependent starts from a default detail and goes
                                        // through the rule-based ignore marking before it is
                                        // stored.
                                        MarkIgnoreElement_ruleBased(document, depElementInfo, user_element, depRelationDetail);

                                        // present the fact of markup for required and reference
                                        var depElelmentAndRelation = elementRelationInfoStore.AddRelation_INTEGRATED(document, depElementInfo, user_element, depRelationDetail);

                                        if (depElelmentAndRelation?.RelationDetail != null)
                                        {
                                            //for situation of override style for annotation family types
                                            if (document.GetElement(depElement) is ElementType && !depElelmentAndRelation.RelationDetail.IsPassedByRules)
                                            {
                                                // An element type that the stored relation did not
                                                // pass is forced to pass, flagged as coming from
                                                // GetDependentElements, and decorated for read-only
                                                // handling.
                                                depRelationDetail.IsPassedByRules = true;
                                                depRelationDetail.IsPassedByGetDependentElementsMethod = true;
                                                DecorateUserItemForElementLevelReadOnlySituation(document, ElementAndRelationDetail.Create(depElementInfo, depRelationDetail), elementIdToMatch);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The incomplete flag is refreshed from the result on every iteration, so
                        // after the loop it mirrors IsSetLimited rather than the value set earlier
                        // in this call. If there are no ids, the earlier value stands.
                        isIncompleteList = result.IsSetLimited;
                        #endregion
                    }
                }

                // Add at the end of the function, 
                // making sure to not change the passByRuleType inside
                if ((propertyType == PropertyType.SystemFamily) ||
                   (propertyType == PropertyType.ExternalFamily && user_element.IsFamily))
                {
                    // System families and external families are marked ladder-complete only here,
                    // after the deep-referred work, because their branches above never run the
                    // ladder step.
                    result.IsLadderCheckComplete = true;
                }

                // Marking the set complete makes later calls reuse the cached result unless a
                // ladder check is still pending.
                result.IsSetComplete = true;
            }
            else
            {
                // On the cached path nothing is recomputed, and the stored limited flag is
                // reported.
                isIncompleteList = result.IsSetLimited;
            }

            // Listeners are told the consumer list changed on every path except the early
            // load-classification return, even when the result came from the cache.
            elementRelationInfoStore?.RaiseElementConsumerListUpdatedEvent(user_element?.RevitObject?.UPI, result);

            return result;
        }
        #endregion
    }
}
