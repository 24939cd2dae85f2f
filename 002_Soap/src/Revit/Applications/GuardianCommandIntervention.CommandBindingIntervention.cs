/*
 * Decides whether a command about to run on a Revit document may go ahead by testing ordered rules
 * against the elements the command affects. Delete commands (the Delete command, project browser
 * delete and schedule row delete) are tested rule by rule over the selected elements, narrowed to
 * the supplied ids. Rules with a delete-dependent condition also look at dependent elements and
 * delete-protection rules, and a cancel result from any rule ends the whole check at once. Other
 * commands test each selected element against the rules, and each element keeps only its first
 * matching rule. Matches are turned into user events by CheckForMatchedRules and passed to
 * HandleUserEventForRules. For Move, Rotate and Mirror, family instances hosted by the selected
 * host objects are added to the selection, and each family's mirror protection setting is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Soap.GuardianPropertyContract;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.ProtectedFamilies;

#nullable disable


namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// Returns false when document is null or when a cancel event results, otherwise true.
            /// selectedElementsToDelete is used only for delete commands; other commands read the
            /// selection from the document itself.
            /// </summary>
            public static bool PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(string commandCode, Document document, NestedConditionFeatureSetTypes nestedConditionFeatureSetTypes, List<IOrderableRule> orderedRulesList, Func<Element, Document, ConditionEvaluationContext> getEvaluationContextFunc, IEnumerable<Element> selectedElementsToDelete = null, IEnumerable<ElementId> filteredElementIds = null, View activeView = null)
            {
                if (document != null)
                {
                    var elementAndMatchedRuleList = new List<ElementAndMatchedRulesDetail>();
                    var protectedFamilies = new List<Family>();
                    var passedElements = new List<ElementId>();
                    // Built once and shared by every DoesPass call in both branches.
                    var conditionSet = FeatureConditionSet.GetFeatureSetFor(nestedConditionFeatureSetTypes, false, 1);
                    // Keeps only elements that are still valid and whose id is in
                    // filteredElementIds; for example, selected ids {1, 2, 3} with filtered ids
                    // {2, 3} leaves elements 2 and 3. ToList stores the result, so each rule
                    // iterates the same list.
                    if (commandCode == PostableCommand.Delete.ToString() ||
                        string.Equals(commandCode, PRJBROWSER_DELETE_ID) ||
                        string.Equals(commandCode, SCHEDULE_DELETE_ROW_ID))
                        selectedElementsToDelete = selectedElementsToDelete?.Where(x => x.IsValidObject && filteredElementIds.Contains(x.Id)).ToList();

                    if (commandCode == PostableCommand.Delete.ToString() ||
                        string.Equals(commandCode, PRJBROWSER_DELETE_ID) ||
                        string.Equals(commandCode, SCHEDULE_DELETE_ROW_ID))
                    {
                        var userEventDataForRules = new List<UserEventDataForRules>();
                        List<ElementId> dependentElements = null;
                        List<ElementId> dependentElements_withProtectionRules = null;

                        // atLeastOnePass decides whether the gathered events are handled after the
                        // loop, and enteredForDependentDelete keeps the dependent-element lookup
                        // to a single call.
                        bool atLeastOnePass = false;
                        bool enteredForDependentDelete = false;

                        if (orderedRulesList != null && orderedRulesList.Any())
                        {
                            // Evaluation contexts are cached by element id across rules, but only
                            // those built for a delete-dependent rule while dependents exist; all
                            // other contexts are rebuilt for each rule.
                            var contextList = new Dictionary<ElementId, ConditionEvaluationContext>();

                            foreach (var item in orderedRulesList)
                            {
                                // Reset for each rule so that CheckForMatchedRules sees only this
                                // rule's matches. passedElements is not reset, so it collects
                                // matches from every rule.
                                elementAndMatchedRuleList = new List<ElementAndMatchedRulesDetail>();
                                // For Delete other elements
                                var doesContainDeleteOtherElements_Rule = item.NestedConditionHolder?.DoesContainAnyDeleteDependentCondition() ?? false;
                                // The first rule that needs dependents computes them from
                                // filteredElementIds and the active view; the out list receives
                                // those dependents that carry protection rules.
                                if (doesContainDeleteOtherElements_Rule && !enteredForDependentDelete)
                                {
                                    dependentElements = GetDependentElementsToDelete(document, activeView, filteredElementIds, out dependentElements_withProtectionRules);
                                    enteredForDependentDelete = true;
                                }
                                if (selectedElementsToDelete != null && selectedElementsToDelete.Any())
                                {
                                    // DistinctBy on Id means an element listed twice is evaluated
                                    // only once for each rule.
                                    foreach (var selectedElement in selectedElementsToDelete?.DistinctBy(x => x.Id))
                                    {
                                        var elementAndRuleDetail = new ElementAndMatchedRulesDetail();
                                        elementAndRuleDetail.SelectedElement = selectedElement;
                                        ConditionEvaluationContext evaluationContext;
                                        // Reusing the cached context avoids computing
                                        // DeletedElements again for the same element under a later
                                        // rule.
                                        if (contextList.ContainsKey(selectedElement.Id))
                                        {
                                            evaluationContext = contextList[selectedElement.Id];
                                        }
                                        else
                                        {
                                            evaluationContext = getEvaluationContextFunc.Invoke(selectedElement, document);
                                            // Add the dependent elements for delete other checking
                                            if (doesContainDeleteOtherElements_Rule)
                                            {
                                                // DeletedElements holds this element's own
                                                // dependents, not the combined list. The context is
                                                // cached only here, after DeletedElements is filled.
                                                if (dependentElements != null && dependentElements.Any())
                                                {
                                                    evaluationContext.DeletedElements = GetDependentElements(document, activeView, selectedElement);
                                                    contextList.Add(selectedElement.Id, evaluationContext);
                                                }
                                            }
                                        }

                                        // Set on every pass because a cached context can be reused
                                        // by rules with and without a delete-dependent condition.
                                        evaluationContext.CheckDeleteOtherElements = doesContainDeleteOtherElements_Rule;

                                        if (item != null && item.DoesPass(evaluationContext, conditionSet))
                                        {
                                            atLeastOnePass = true;
                                            elementAndRuleDetail.MatchingRule = item;

                                            // An element matched by two rules is added twice, once
                                            // for each rule.
                                            passedElements.Add(selectedElement.Id);

                                            if (doesContainDeleteOtherElements_Rule)
                                            {
                                                var deletedElements = evaluationContext.DeletedElements;
                                                // The secondary deletions are filtered through the
                                                // delete-protection rules, and the detail keeps the
                                                // result instead of the raw dependents.
                                                if (deletedElements != null && deletedElements.Any())
                                                {
                                                    // This is to chceck if these secondary deletable elements can actually be deleted on checking the delete protection
                                                    elementAndRuleDetail.DeletedElements = ApplyDeleteProtectionRulesForDeleteOtherConditions(document, deletedElements, item,
                                                        dependentElements_withProtectionRules);
                                                }
                                            }
                                            elementAndMatchedRuleList.Add(elementAndRuleDetail);
                                        }
                                    }
                                }

                                // Events are built from this rule's matches only, together with
                                // the dependent lists and every element passed so far.
                                var tempUserEventDataForRules = CheckForMatchedRules(document, elementAndMatchedRuleList, commandCode, filteredElementIds,
                                    dependentElements, dependentElements_withProtectionRules, passedElements);
                                if (tempUserEventDataForRules != null)
                                {
                                    // A cancel event ends evaluation here: only this rule's events
                                    // are handled, events gathered from earlier rules are dropped,
                                    // and later rules are not evaluated.
                                    if (tempUserEventDataForRules.Any(x => x.IsForCancelEvent))
                                    {
                                        HandleUserEventForRules(document, tempUserEventDataForRules);
                                        return false;
                                    }
                                }
                                if (tempUserEventDataForRules != null && tempUserEventDataForRules.Any())
                                    userEventDataForRules.AddRange(tempUserEventDataForRules);
                            }

                            // Gathered events are handled only if some rule matched some element.
                            if (atLeastOnePass)
                            {
                                HandleUserEventForRules(document, userEventDataForRules);

                                // The log settings of the first correlated event are used both to
                                // capture the state before the command and to start watching the
                                // document.
                                if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                                {
                                    CommandMonitor.Instance.CaptureBeforeData(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                    CommandMonitor.Instance.WatchFor(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                }
                            }
                        }

                        // Any cancel event would already have returned false, so reaching this
                        // line yields true. That includes the case where orderedRulesList is null
                        // or empty.
                        return !userEventDataForRules.Any(x => x.IsForCancelEvent);
                    }
                    else
                    {
                        // Copied into a new list because GetDependentElem appends hosted instances
                        // to it in place.
                        var elementsUserSelected = GetSelectedElements(document);
                        var dependentElementsToDelete = elementsUserSelected?.ToList();
                        // For Move, Rotate and Mirror, elements hosted by the selected host objects
                        // are added to the selection, since they move with their host.
                        if (commandCode == PostableCommand.Move.ToString() || commandCode == PostableCommand.Rotate.ToString() ||
                            commandCode == PostableCommand.MirrorPickAxis.ToString() || commandCode == PostableCommand.MirrorDrawAxis.ToString())
                            GetDependentElem(document, dependentElementsToDelete);
                        if (dependentElementsToDelete?.Any() == true)
                        {
                            // Every distinct element gets a detail, even one that no rule matches,
                            // in which case MatchingRule stays null.
                            foreach (var cachedElement in dependentElementsToDelete?.DistinctBy(x => x.Id))
                            {
                                var elementAndRuleDetail = new ElementAndMatchedRulesDetail();
                                if (commandCode == PostableCommand.Move.ToString() || commandCode == PostableCommand.Rotate.ToString() ||
                                    commandCode == PostableCommand.MirrorPickAxis.ToString() || commandCode == PostableCommand.MirrorDrawAxis.ToString())
                                {
                                    // protectedFamilies records families already seen, so only the
                                    // first instance of each family carries the mirror setting;
                                    // with two doors of one family, only the first door's detail
                                    // gets it.
                                    if (cachedElement is FamilyInstance elementIn && !protectedFamilies.Any(x => x.Id == elementIn.Symbol.Family.Id))
                                    {
                                        var fam = elementIn.Symbol.Family;
                                        protectedFamilies.Add(fam);
                                        var results = new Tuple<Family, ElementProtectionExtensibleSetting>(fam,
                                            ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(fam)?.MirrorProtectionSetting);
                                        // The detail's protection setting is assigned only when
                                        // the family has mirror protection information.
                                        if (results != null && results.Item2 != null)
                                            elementAndRuleDetail.ElementProtectionExtensibleSettings = results.Item2;
                                    }
                                }

                                var evaluationContext = getEvaluationContextFunc.Invoke(cachedElement, document);

                                elementAndRuleDetail.SelectedElement = cachedElement;
                                // Rules are tried in list order, and the break keeps the first
                                // passing rule for each element.
                                if (orderedRulesList != null && orderedRulesList.Any())
                                {
                                    foreach (var item in orderedRulesList)
                                    {
                                        if (item != null && item.DoesPass(evaluationContext, conditionSet))
                                        {
                                            elementAndRuleDetail.MatchingRule = item;
                                            break;
                                        }
                                    }


                                }
                                elementAndMatchedRuleList.Add(elementAndRuleDetail);
                            }
                        }

                        // The dependent-element arguments are left at their null defaults on this
                        // path.
                        return CheckForMatchedRulesAndDisplayDialogForRules(document, elementAndMatchedRuleList, commandCode, filteredElementIds);
                    }
                }
                // A null document is treated as a refusal.
                return false;
            }

            /// <summary>
            /// Extends selectedElements in place with family instances hosted directly by the
            /// selected host objects.
            /// </summary>
            private static void GetDependentElem(Document document, List<Element> selectedElements)
            {
                var elementsToAdd = new List<Element>();
                // Only HostObject elements are checked for hosted instances; every other element
                // is skipped.
                foreach (var selectedElement in selectedElements.Where(x => x is HostObject))
                {
                    var ids = selectedElement.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance)));
                    foreach (var id in ids)
                    {
                        var elem = document.GetElement(id) as FamilyInstance;
                        var hostId = elem?.Host?.Id;
                        // Dependent family instances whose Host is some other element are left
                        // out, so only instances hosted directly by this element are added.
                        if(hostId != null && hostId == selectedElement.Id)
                        {
                            elementsToAdd.Add(elem);
                        }
                    }
                }

                // The additions are made after the loop because adding to the list while the Where
                // over it is still being enumerated would throw. An instance that was already
                // selected can end up in the list twice, which callers remove with DistinctBy.
                if (elementsToAdd.Any())
                {
                    selectedElements.AddRange(elementsToAdd);
                }
            }

            /// <summary>
            /// Turns the matched details into user events, hands them to HandleUserEventForRules
            /// and reports whether the command may continue.
            /// </summary>
            public static bool CheckForMatchedRulesAndDisplayDialogForRules(Document document, List<ElementAndMatchedRulesDetail> elementAndMatchedRuleList,
                string commandCode, IEnumerable<ElementId> filteredElementIds = null, List<ElementId> dependentElementIdsToDelete = null,
                List<ElementId> dependentElements_withRules = null, List<ElementId> filteredElementIdsToShowAsPerDeleteProtectionRules = null)
            {
                var userEventDataForRules = CheckForMatchedRules(document, elementAndMatchedRuleList, commandCode, filteredElementIds, dependentElementIdsToDelete,
                    dependentElements_withRules, filteredElementIdsToShowAsPerDeleteProtectionRules);
                HandleUserEventForRules(document, userEventDataForRules);
                // Returns false if any of the events is a cancel event, and true when there are
                // none, including when there are no events at all.
                return !userEventDataForRules.Any(x => x.IsForCancelEvent);
            }
        }
    }
}
