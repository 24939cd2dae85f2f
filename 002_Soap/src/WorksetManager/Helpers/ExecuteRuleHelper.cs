/*
 * Assigns Revit elements to worksets using configured workset rules, for newly added, pasted and
 * modified elements, and gathers the elements that fit no allowed workset. Each path asks
 * WorksetManagerHelper.GetWorksetRuleElementFilters whether an element passes a rule. It then
 * writes the element's ELEM_PARTITION_PARAM, or, for a Grid whose parameter cannot be written, the
 * parameter of its multi-segment grid. Elements that fail are collected in lists that callers pass
 * back in, later rechecked by ManageElementsForActiveWorkset or PostProcessForSelectedWorkset, and
 * offered in a choose-workset view. Group members whose workset parameter is read-only go into the
 * shared static CopyAndPasteElements list, which the group checks read to decide which members
 * count. Parameter writes need an open Revit transaction, and only
 * SetAndFetchElementWorkset_WithTransaction opens one itself.
 */
using System;
using Soap.Extensions;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.ProgressDialogs;
using Soap.Utils;
using Soap.VisualHierarchy;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Autodesk.Revit.DB;
using System.Collections.ObjectModel;
using Soap.Mapping;
using Soap.Properties;

namespace Soap.WorksetManager.Helpers
{
    /// <summary>
    /// Every member is static, so the only state kept between calls is CopyAndPasteElements.
    /// </summary>
    public class ExecuteRuleHelper
    {
        /// <summary>
        /// Shared by all callers and documents, since it is static. It holds group members whose
        /// workset parameter was read-only when a rule pass reached them.
        /// ExecuteRulesForNewElements and ExecuteRulesForCopyPasteElements add to it,
        /// CollectGroupMembers uses it to pick which members of a group count, and
        /// ExecuteRulesForCopyPasteElements publishes its ids. The methods below only add to it,
        /// and readers filter on IsValidObject because entries can outlive their elements.
        /// </summary>
        public static IList<Element> CopyAndPasteElements { get; set; } = new List<Element>();

        /// <summary>
        /// Moves a whole group onto one workset when the configured workset is marked
        /// OnlyAllowForGroup and every checked member matches one of its rules. It returns true
        /// when the group's parameter is writable and all members agree on a single target workset,
        /// whether or not a write was needed. Otherwise it returns false, including for elements
        /// that are not groups. elementAndWorksetKeyValuePair pairs element ids with their earlier
        /// recorded workset ids, as produced by RevitSessionLocal.GetElementWorksetDictionary in
        /// ExecuteRulesForModifiedElements.
        /// </summary>
        public static bool GroupsValidation(Element revitGroupElement, Soap.Models.Worksets guardianWorkset, List<KeyValuePair<long, int>> elementAndWorksetKeyValuePair)
        {
            bool isRuleMatched = false;

            if (revitGroupElement != null && guardianWorkset?.OnlyAllowForGroup == true)
            {
                // Both the group and its document must still be valid before their members are
                // read.
                if (revitGroupElement is Group revitGroup && revitGroup != null && revitGroup.IsValidObject && revitGroup.Document.IsValidObject)
                {
                    var document = revitGroup.Document;

                    var memberIds = revitGroup.GetMemberIds();

                    var groupMemberList = memberIds?.Select(id => document.GetElement(id)).WhereNN().ToList();

                    // A group with no resolvable members leaves the result false.
                    if (groupMemberList != null && groupMemberList.Any())
                    {
                        if (groupMemberList.Any(x => x is MultiSegmentGrid))
                        {
                            // When the group holds a MultiSegmentGrid, sketch planes, sketches,
                            // model lines and linear dimensions are left out, so only the
                            // remaining members have to match a rule.
                            groupMemberList = groupMemberList.Where(x => !(x is SketchPlane) && !(x is Sketch) && !(x is ModelLine) && !(x is LinearDimension)).ToList();
                        }

                        // The group's own workset parameter. Its current value is kept so that no
                        // write happens when the target is already set.
                        var parameter = revitGroup.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                        var previousWorksetId = parameter?.AsInteger();

                        // Collects the distinct target workset ids of the members. A member that
                        // fails every rule empties it and ends the loop, so the single-id check
                        // below then fails.
                        var ids = new List<long>();

                        foreach (var groupMember in groupMemberList)
                        {
                            if (!RuleMatchedWithElement(document, groupMember, guardianWorkset))
                            {
                                ids.Clear();

                                break;
                            }
                            int worksetId = 0;

                            // KeyValuePair is a struct, so a missing entry comes back as (0, 0). A
                            // Key of 0 is therefore read as "no earlier workset recorded".
                            var entry = elementAndWorksetKeyValuePair.FirstOrDefault(entry => entry.Key == groupMember.Id.GetIdValue());

                            if (entry.Key != 0)
                            {
                                worksetId = entry.Value;
                            }
                            else
                            {
                                // With no recorded workset, the target is the project workset with
                                // the configured name. If none exists, the member's target stays
                                // 0.
                                var newWorkset = WorksetManagerHelper.FindWorksetInRevit(document, guardianWorkset.WorksetName);

                                if (newWorkset != null)
                                {
                                    worksetId = newWorkset.Id.IntegerValue;
                                }
                            }

                            // Example: members A and B, with A recorded on workset 5 and B
                            // resolving by name to 5, give ids [5], and the group is moved to 5.
                            // If B resolved to 7, ids would be [5, 7] and the group would be left
                            // as it is.
                            if (!ids.Any(x => x == worksetId))
                            {
                                ids.Add(worksetId);
                            }
                        }

                        // ids holds no duplicates, so this is true exactly when one id was
                        // gathered: at least one member, and all of them agree.
                        if (ids.Distinct().Count() == 1)
                        {
                            var id = ids.FirstOrDefault();

                            // A missing or read-only group parameter leaves the result false even
                            // when all members agree.
                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                if (previousWorksetId != id)
                                {
                                    // The ids were added from int workset ids, so narrowing back
                                    // to int loses nothing.
                                    parameter.Set((int)id);
                                }

                                isRuleMatched = true;
                            }
                        }
                    }
                }
            }

            return isRuleMatched;
        }

        /// <summary>
        /// Removes from elementsNotMatched the groups whose pasted members all pass the rules of
        /// the chosen configured workset, so those groups are not offered to the user again. The
        /// workset is the document's active one, looked up in worksets when that list has entries,
        /// otherwise selectedWorkset. Nothing happens when neither gives a workset, when that
        /// workset is not OnlyAllowForGroup, or when the list holds no Group.
        /// </summary>
        public static void GroupsValidation(Document document, List<Element> elementsNotMatched, IList<Soap.Models.Worksets> worksets = null, Soap.Models.Worksets selectedWorkset = null)
        {
            Soap.Models.Worksets activeWorkset = null;

            if (worksets != null && worksets.Any())
            {
                activeWorkset = GetActiveWorkset(document, worksets);
            }
            else if (selectedWorkset != null)
            {
                activeWorkset = selectedWorkset;
            }

            if (activeWorkset == null)
            {
                return;
            }

            bool onlyAllowForGroup = activeWorkset.OnlyAllowForGroup == true;

            var elementsInGroups = elementsNotMatched?
                .Where(x => x is Group)
                .Select(x => x as Group)?
                .ToList();

            // Only Group entries are examined. With none in the list, the method returns without
            // changes.
            bool groupInNotMatchElements = elementsInGroups?.Any() == true;

            if (onlyAllowForGroup && groupInNotMatchElements)
            {
                // Ids of groups whose members matched. An id is added once per matching member, so
                // duplicates occur, and the removal loop below copes with them.
                List<long> matchedGroupElementId = new List<long>();

                foreach (var group in elementsInGroups)
                {
                    var myIds = group.GetMemberIds();

                    // Only members also present in CopyAndPasteElements are returned, so a group
                    // with no pasted members adds nothing and stays in the list.
                    var allGroupMemberElements = GetAllGroupMembers(document, group);

                    if (allGroupMemberElements.Any())
                    {
                        foreach (var member in allGroupMemberElements)
                        {
                            // A nested group is judged by its own direct members. Each matching
                            // item adds the id of the group that contains the nested group.
                            if (member is Group memberGroup)
                            {
                                var items = memberGroup.GetMemberIds()?.Select(id => document.GetElement(id)).WhereNN().ToList();

                                bool itemMissed = false;

                                foreach (var item in items)
                                {
                                    if (RuleMatchedWithElement(document, item, activeWorkset))
                                    {
                                        matchedGroupElementId.Add(member.GroupId.GetIdValue());
                                    }
                                    else
                                    {
                                        // One failing item clears every id gathered so far, from
                                        // this group and from earlier ones, and the break below
                                        // ends this group's member loop.
                                        matchedGroupElementId.Clear();

                                        itemMissed = true;

                                        break;
                                    }
                                }

                                if (itemMissed)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // A plain member adds the id of its containing group when it
                                // matches. A miss clears the gathered ids and stops checking this
                                // group.
                                if (RuleMatchedWithElement(document, member, activeWorkset))
                                {
                                    matchedGroupElementId.Add(member.GroupId.GetIdValue());
                                }
                                else
                                {
                                    matchedGroupElementId.Clear();

                                    break;
                                }
                            }

                        }
                    }
                }

                // member.GroupId is the containing group's id, so the entries removed are the
                // Group elements in elementsNotMatched. An id with no entry, or one already
                // removed, finds nothing and is skipped.
                foreach (var matchedElementId in matchedGroupElementId)
                {
                    var notMatchedElement = elementsNotMatched
                        .FirstOrDefault(x => x.Id.GetIdValue() == matchedElementId);

                    if (notMatchedElement != null)
                    {
                        elementsNotMatched.Remove(notMatchedElement);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the direct members of group that also appear in CopyAndPasteElements, without
        /// duplicates. Nested groups are included as elements, but their members are not expanded
        /// here.
        /// </summary>
        public static List<Element> GetAllGroupMembers(Document doc, Group group)
        {
            var childElements = new List<Element>();

            CollectGroupMembers(doc, group, childElements);

            return childElements;
        }

        private static void CollectGroupMembers(Document doc, Group group, List<Element> childElements)
        {
            foreach (var memberId in group.GetMemberIds())
            {
                // Skips ids already collected, which keeps the result free of duplicates.
                if (!childElements.Any(x => x.Id.GetIdValue() == memberId.GetIdValue()))
                {
                    var element = doc.GetElement(memberId);

                    var isGroupElement = element is Group;

                    var includeInPasteElement = CopyAndPasteElements.Any(x => x.Id.GetIdValue() == memberId.GetIdValue());

                    // Both halves reduce to "is in CopyAndPasteElements", so that membership alone
                    // decides, for groups and other elements alike. Example: members 10, 11 and 12
                    // with only 11 pasted give a one-element result.
                    if (includeInPasteElement && isGroupElement || !isGroupElement && includeInPasteElement)
                    {
                        childElements.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Tries each rule in turn against a newly added element. On the first rule it passes with
        /// a writable workset parameter, it moves the element to revitWorksetToBeAssign and returns
        /// true. A passing element that is a group member with a read-only parameter goes into
        /// CopyAndPasteElements, and a passing Grid is handled through its multi-segment grid.
        /// Failing elements are recorded for later passes: writable ones in
        /// elementsNotMatchedFromRunRuleAutomatically, grouped read-only ones in
        /// CopyAndPasteElements. It returns false whenever the element itself was not written.
        /// </summary>
        public static bool ExecuteRulesForNewElements(Document document, Element newElement, Workset revitWorksetToBeAssign, IList<WorksetRules> rules, List<Category> categories, List<Element> elementsNotMatchedFromRunRuleAutomatically, List<Element> newRevitLinkTypes)
        {
            bool result = false;

            if (document != null && newElement != null && rules != null && rules.Any())
            {
                if (newElement?.IsValidObject == true)
                {
                    // A deferred LINQ query over the shared list, not a snapshot. Each Any below
                    // therefore sees elements added to CopyAndPasteElements earlier in this same
                    // loop.
                    var copyAndPasteElements = CopyAndPasteElements?.Where(x => x?.IsValidObject == true);

                    foreach (var rule in rules)
                    {
                        // Decides whether the element passes this one rule, with categories handed
                        // through to the filter.
                        var filterForElements = WorksetManagerHelper.GetWorksetRuleElementFilters(document, rule, newElement, categories);

                        if (filterForElements)
                        {
                            var parameter = newElement?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                parameter.Set(revitWorksetToBeAssign.Id.IntegerValue);

                                // An element that failed an earlier rule was added to this list by
                                // the else branch below, and it is removed here once a later rule
                                // matches. Example: rule 1 fails and adds it, then rule 2 passes,
                                // the write happens and the entry is removed.
                                if (elementsNotMatchedFromRunRuleAutomatically != null && elementsNotMatchedFromRunRuleAutomatically.Any())
                                {
                                    var notMatchedItemToRemove = elementsNotMatchedFromRunRuleAutomatically
                                       .Where(x => x.Id.GetIdValue() == newElement.Id.GetIdValue())
                                       .FirstOrDefault();

                                    if (notMatchedItemToRemove != null)
                                    {
                                        elementsNotMatchedFromRunRuleAutomatically.Remove(notMatchedItemToRemove);
                                    }
                                }

                                // A new link instance whose type is also new (listed in
                                // newRevitLinkTypes) takes its type onto the same workset. A type
                                // not in that list is left where it is.
                                if (newElement is RevitLinkInstance newRevitLinkInstance)
                                {
                                    ElementId revitLinkTypeId = newElement.GetTypeId();

                                    if (revitLinkTypeId != null && newRevitLinkTypes != null && newRevitLinkTypes.Any(x => x.Id.GetIdValue() == revitLinkTypeId.GetIdValue()))
                                    {
                                        var newRevitLinkInstanceType = document?.GetElement(revitLinkTypeId);

                                        var parameterForRevitLinkClass = newRevitLinkInstanceType?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                                        if (parameterForRevitLinkClass != null && !parameterForRevitLinkClass.IsReadOnly)
                                        {
                                            if (parameterForRevitLinkClass.AsInteger() != revitWorksetToBeAssign.Id.IntegerValue)
                                            {
                                                parameterForRevitLinkClass.Set(revitWorksetToBeAssign.Id.IntegerValue);
                                            }
                                        }
                                    }
                                }

                                result = true;

                                // The first matching rule with a successful write ends the rule
                                // loop.
                                break;
                            }
                            else
                            {
                                // The parameter is read-only and the element is a group member.
                                // The first time, the element is added to CopyAndPasteElements and
                                // the loop ends. If it is already there, the next rule is tried
                                // instead.
                                if (parameter?.IsReadOnly == true && newElement.GroupId != ElementId.InvalidElementId && ElementId.InvalidElementId.GetIdValue() != newElement.GroupId.GetIdValue())
                                {
                                    var isElementInCopyAndPasteList = copyAndPasteElements?.Any(x => x.Id.GetIdValue() == newElement.Id.GetIdValue());

                                    if (isElementInCopyAndPasteList == true)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        CopyAndPasteElements.Add(newElement);

                                        break;
                                    }
                                }
                                else
                                {
                                    // The parameter is neither writable nor that of a read-only
                                    // group member. A Grid is then moved by writing its
                                    // multi-segment grid, and the first not-matched entry for the
                                    // grid or that multi-segment grid is removed. The rule loop
                                    // continues and result stays false, because the grid itself
                                    // was not written.
                                    if (newElement is Grid grid)
                                    {
                                        var multiSegmentGridId = MultiSegmentGrid.GetMultiSegementGridId(grid);

                                        if (multiSegmentGridId != ElementId.InvalidElementId)
                                        {
                                            var multiSegmentGridElement = document.GetElement(multiSegmentGridId);

                                            UpdateWorksetId(revitWorksetToBeAssign.Id, multiSegmentGridElement);

                                            if (elementsNotMatchedFromRunRuleAutomatically != null && elementsNotMatchedFromRunRuleAutomatically.Any())
                                            {
                                                var notMatchedItemToRemove = elementsNotMatchedFromRunRuleAutomatically
                                                    .Where(x => x.Id.GetIdValue() == newElement.Id.GetIdValue() || x.Id.GetIdValue() == multiSegmentGridId.GetIdValue())
                                                    .FirstOrDefault();

                                                if (notMatchedItemToRemove != null)
                                                {
                                                    elementsNotMatchedFromRunRuleAutomatically.Remove(notMatchedItemToRemove);
                                                }
                                            }
                                        }
                                    }
                                }

                            }

                        }
                        else
                        {
                            // The rule failed. A writable element joins the not-matched list once,
                            // and a read-only group member joins CopyAndPasteElements once. This
                            // branch runs for each failing rule, so later rules can still undo the
                            // not-matched entry.
                            var parameter = newElement?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                if (!(elementsNotMatchedFromRunRuleAutomatically?.Any(x => x.Id.GetIdValue() == newElement.Id.GetIdValue()) == true))
                                {
                                    elementsNotMatchedFromRunRuleAutomatically.Add(newElement);
                                }
                            }
                            else if (parameter?.IsReadOnly == true && newElement.GroupId != ElementId.InvalidElementId && ElementId.InvalidElementId.GetIdValue() != newElement.GroupId.GetIdValue())
                            {
                                if (newElement?.IsValidObject == true)
                                {
                                    var isElementInCopyAndPasteList = copyAndPasteElements?.Any(x => x.Id.GetIdValue() == newElement.Id.GetIdValue());

                                    if (isElementInCopyAndPasteList != true)
                                    {
                                        CopyAndPasteElements.Add(newElement);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the same rule pass as ExecuteRulesForNewElements for a pasted element. It has no
        /// link-type handling, leaves the not-matched list alone in the Grid case, and records only
        /// writable elements when a rule fails. After the rule loop, the ids of all still-valid
        /// CopyAndPasteElements are handed to RevitSessionLocal.
        /// </summary>
        public static bool ExecuteRulesForCopyPasteElements(Document document, Workset revitWorksetToBeAssign, Element copyPasteElement, IList<WorksetRules> rules, List<Category> categories, List<Element> notMatchedElements)
        {
            bool result = false;

            if (document != null && copyPasteElement != null && rules != null && rules.Any())
            {
                if (copyPasteElement?.IsValidObject == true)
                {
                    var copyAndPasteElements = CopyAndPasteElements?.Where(x => x?.IsValidObject == true);

                    foreach (var rule in rules)
                    {
                        var filterForElements = WorksetManagerHelper.GetWorksetRuleElementFilters(document, rule, copyPasteElement, categories);

                        if (filterForElements)
                        {
                            var parameter = copyPasteElement?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                parameter.Set(revitWorksetToBeAssign.Id.IntegerValue);

                                if (notMatchedElements != null && notMatchedElements.Any())
                                {
                                    var notMatchedItemToRemove = notMatchedElements
                                       .Where(x => x.Id.GetIdValue() == copyPasteElement.Id.GetIdValue())
                                       .FirstOrDefault();

                                    if (notMatchedItemToRemove != null)
                                    {
                                        notMatchedElements.Remove(notMatchedItemToRemove);
                                    }
                                }

                                result = true;

                                break;
                            }
                            else
                            {
                                // Read-only group member: it is added to CopyAndPasteElements
                                // once, and if it is already there the next rule is tried.
                                if (parameter?.IsReadOnly == true && copyPasteElement.GroupId != ElementId.InvalidElementId && ElementId.InvalidElementId.GetIdValue() != copyPasteElement.GroupId.GetIdValue())
                                {

                                    var isElementInCopyAndPasteList = copyAndPasteElements?.Any(x => x.Id.GetIdValue() == copyPasteElement.Id.GetIdValue());

                                    if (isElementInCopyAndPasteList == true)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        CopyAndPasteElements.Add(copyPasteElement);

                                        break;
                                    }
                                }
                                else
                                {
                                    // Unlike the new-element path, the not-matched list is not
                                    // touched after the multi-segment grid is moved.
                                    if (copyPasteElement is Grid grid)
                                    {
                                        var multiSegmentGridId = MultiSegmentGrid.GetMultiSegementGridId(grid);

                                        if (multiSegmentGridId != ElementId.InvalidElementId)
                                        {
                                            var multiSegmentGridElement = document?.GetElement(multiSegmentGridId);

                                            UpdateWorksetId(revitWorksetToBeAssign.Id, multiSegmentGridElement);
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            var parameter = copyPasteElement?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                            if (parameter != null && !parameter.IsReadOnly)
                            {
                                // Only valid entries of notMatchedElements are compared, so the
                                // membership check reads ids of usable elements only.
                                if (!(notMatchedElements?.Where(x => x?.IsValidObject == true).Any(x => x.Id.GetIdValue() == copyPasteElement.Id.GetIdValue()) == true))
                                {
                                    notMatchedElements.Add(copyPasteElement);
                                }
                            }
                        }

                    }

                    // This runs after the rule loop, so the published pool includes anything this
                    // call just added. The pool covers every valid entry in CopyAndPasteElements,
                    // not only this element.
                    var cookie = document.GetSoapDocumentCookie();

                    var elementIdPool = CopyAndPasteElements?
                        .Where(x => x?.IsValidObject == true)
                        .Select(x => x?.Id)
                        .ToList();

                    RevitSessionLocal.Instance.AddNewElementsWorksetPairs(document, cookie, elementIdPool);
                }
            }

            return result;
        }

        /// <summary>
        /// Rechecks elements edited in place against the configured workset they now sit on. Groups
        /// go through GroupsValidation first. For other elements, rules only matter when that
        /// workset has OnlyAllowElementThatMatchesRules on and has rules. Elements that then fail
        /// every rule, and have a recorded earlier workset that differs from the current one, are
        /// gathered, shown in the prohibited-workset view, and moved back to that earlier workset.
        /// ot is created when null, so every logging call here has a tracker.
        /// </summary>
        public static void ExecuteRulesForModifiedElements(Document document, IList<Element> modifiedElements, IList<Soap.Models.Worksets> guardainWorksets, OperationTracker ot)
        {
            if (ot == null)
            {
                ot = new OperationTracker();
            }
            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ExecuteRulesForModifiedElements()", () => ot);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"modifiedElements.Count: {modifiedElements?.Count}", () => ot);
            SoapApplication.EmitElementIdsToDL(document, modifiedElements, " - ", ot);

            if (modifiedElements?.Any() == true)
            {
                var revitWorksets = WorksetManagerHelper.GetCurrentProjectWorksets(document);

                // Element ids paired with their recorded workset ids. They are used both for the
                // group check and for moving rejected elements back.
                var elementIdWithWorksetIdDic = RevitSessionLocal.Instance.GetElementWorksetDictionary(document);

                var pastePropertiesElements = new Dictionary<Element, Workset>();

                foreach (var elementItem in modifiedElements)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"elementItem: {elementItem.Id}", () => ot);


                    // The element's current workset, found by integer id among the project's
                    // worksets.
                    var selectedRevitWorkset = revitWorksets.Where(x => x.Id.IntegerValue == elementItem.WorksetId.IntegerValue).FirstOrDefault();
                    // Configured worksets are matched by name, exact first and then ignoring case,
                    // so an exact match wins when two names differ only in case.
                    var selectedGuardianWorkset = guardainWorksets.Where(x => string.Equals(x.WorksetName, selectedRevitWorkset?.Name)).FirstOrDefault();

                    if (selectedGuardianWorkset == null)
                    {
                        selectedGuardianWorkset = guardainWorksets.Where(x => string.Equals(x.WorksetName, selectedRevitWorkset?.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    }

                    // Once a group has been reassigned, it needs no further check and the loop
                    // moves on to the next modified element.
                    if (GroupsValidation(elementItem, selectedGuardianWorkset, elementIdWithWorksetIdDic))
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(() => $"Workset assigned to elementName: " + elementItem.Name + " (group)", () => ot);

                        continue;
                    }

                    // Exactly one of these four flags is true, and only the last leads to a rule
                    // check. An element on a workset with no configured counterpart falls into the
                    // first flag, because both of its tests are then satisfied.
                    var onlyAllowOff_And_NoRules = selectedGuardianWorkset?.OnlyAllowElementThatMatchesRules != true && !(selectedGuardianWorkset?.WorksetRules?.Any() == true);

                    var onlyAllowOff_And_WithRules = selectedGuardianWorkset?.OnlyAllowElementThatMatchesRules != true && (selectedGuardianWorkset?.WorksetRules?.Any() == true);

                    var onlyAllowOn_And_NoRules = selectedGuardianWorkset?.OnlyAllowElementThatMatchesRules == true && !(selectedGuardianWorkset?.WorksetRules?.Any() == true);

                    var onlyAllowOn_And_WithRules = selectedGuardianWorkset?.OnlyAllowElementThatMatchesRules == true && (selectedGuardianWorkset?.WorksetRules?.Any() == true);

                    DiagnosticLogging.Instance.LogIfEnabled(() => $"{elementItem.Name}: onlyAllowOff_And_NoRules: {onlyAllowOff_And_NoRules}, onlyAllowOff_And_WithRules: {onlyAllowOff_And_WithRules}, onlyAllowOn_And_NoRules: {onlyAllowOn_And_NoRules}, onlyAllowOn_And_WithRules: {onlyAllowOn_And_WithRules}", () => ot);

                    if (onlyAllowOff_And_NoRules || onlyAllowOff_And_WithRules || onlyAllowOn_And_NoRules)
                    {
                        // selectedRevitWorkset came from the element's own WorksetId, so this
                        // writes only if the parameter differs. For a Grid whose parameter cannot
                        // be written, it moves the multi-segment grid instead.
                        SetValidWorksetForElement(elementItem, selectedRevitWorkset?.Id);
                    }
                    else if (onlyAllowOn_And_WithRules == true)
                    {
                        var parameterRules = selectedGuardianWorkset?
                            .WorksetRules?
                            .Where(x => x.ParameterRules?.Any() == true)?
                            .SelectMany(x => x.ParameterRules);

                        WorksetManagerHelper.EnsureGuardainParameterTypeInParameterRule(document, parameterRules, true);

                        if (RuleMatchedWithElement(document, elementItem, selectedGuardianWorkset))
                        {
                            SetValidWorksetForElement(elementItem, selectedRevitWorkset?.Id);
                        }
                        else
                        {
                            // A failing element is reverted only when an earlier workset was
                            // recorded for it (non-zero Key), that workset still exists, and it
                            // differs from the current one. Otherwise the element stays where it
                            // is.
                            var previousKeyValueElementDictionary = elementIdWithWorksetIdDic.Where(x => x.Key == elementItem.Id.GetIdValue()).FirstOrDefault();

                            if (previousKeyValueElementDictionary.Key != 0)
                            {
                                //element before modifed
                                selectedRevitWorkset = revitWorksets.Where(x => x.Id.IntegerValue == previousKeyValueElementDictionary.Value).FirstOrDefault();

                                if (selectedRevitWorkset != null)
                                {
                                    if (elementItem.WorksetId.IntegerValue != selectedRevitWorkset?.Id?.IntegerValue)
                                    {
                                        // Collected rather than written here. After the loop, the
                                        // whole set is shown in the prohibited-workset view first
                                        // and then moved back.
                                        pastePropertiesElements.Add(elementItem, selectedRevitWorkset);
                                    }
                                }
                            }
                        }
                    }

                    DiagnosticLogging.Instance.LogIfEnabled(() => $"elementItem.Name: {elementItem.Name}, selectedRevitWorkset?.Name: {selectedRevitWorkset?.Name}, selectedGuardianWorkset?.Name: {selectedGuardianWorkset?.WorksetName}", () => ot);

                }

                //check in elements window
                if (pastePropertiesElements != null && pastePropertiesElements.Any())
                {
                    // The view receives the rejected elements before their worksets are restored
                    // below.
                    WorksetManagerHelper.ShowProhibitedWorksetView(pastePropertiesElements.Select(x => x.Key).ToList());

                    foreach (var pastePropertiesElement in pastePropertiesElements)
                    {
                        SetValidWorksetForElement(pastePropertiesElement.Key, pastePropertiesElement.Value.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Writes worksetId to the element's workset parameter only when the parameter exists, is
        /// writable and holds a different value. A null element does nothing.
        /// </summary>
        static void UpdateWorksetId(WorksetId worksetId, Element element)
        {
            var parameter = element?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

            if (parameter != null && !parameter.IsReadOnly && parameter.AsInteger() != worksetId.IntegerValue)
            {
                parameter.Set(worksetId.IntegerValue);
            }
        }

        /// <summary>
        /// Handles the elements left unmatched after an automatic rule run, once the user has
        /// picked a configured workset. The matching project workset is found by name, exact before
        /// case-insensitive. Without the rule restriction, every still-valid element is moved
        /// there. With it and rules present, matching elements are moved, GroupsValidation drops
        /// groups whose pasted members all match, and any remainder goes to the choose-workset
        /// view. A null selectedWorkset does nothing.
        /// </summary>
        public static void PostProcessForSelectedWorkset(Document document, Soap.Models.Worksets selectedWorkset, List<Soap.Models.Worksets> worksets, List<Element> notMatchedElementsWithRunRuleAutomatically)
        {
            if (selectedWorkset != null)
            {
                var projectAvailableWorksets = WorksetManagerHelper.GetCurrentProjectWorksets(document);

                var revitWorkset = projectAvailableWorksets.Where(x => string.Equals(x.Name, selectedWorkset.WorksetName)).FirstOrDefault();

                if (revitWorkset == null)
                {
                    revitWorkset = projectAvailableWorksets.Where(x => string.Equals(x.Name, selectedWorkset.WorksetName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                }

                // The same four-way split as in ExecuteRulesForModifiedElements: exactly one flag
                // is true, the first three skip the rules, and only the last applies them.
                var notWithRulesAndAllowForElements = selectedWorkset.OnlyAllowElementThatMatchesRules != true && !(selectedWorkset.WorksetRules?.Any() == true);

                var notWithRulesForElements = selectedWorkset.OnlyAllowElementThatMatchesRules != true && selectedWorkset.WorksetRules?.Any() == true;

                var withRulesAndAllowForElements = selectedWorkset.OnlyAllowElementThatMatchesRules == true && !(selectedWorkset.WorksetRules?.Any() == true);

                var withRulesAndNotAllowForElements = selectedWorkset.OnlyAllowElementThatMatchesRules == true && selectedWorkset.WorksetRules?.Any() == true;

                // Elements no longer valid, for example deleted since they were recorded, are
                // dropped before any write.
                var modifiedNotMatchedElements = notMatchedElementsWithRunRuleAutomatically?.Where(x => x?.IsValidObject == true).ToList();

                if (notWithRulesAndAllowForElements || notWithRulesForElements || withRulesAndAllowForElements)
                {
                    SetValidWorksetForElements(revitWorkset, modifiedNotMatchedElements);
                }

                if (withRulesAndNotAllowForElements)
                {
                    var notMatchedNotMatchedRuleElements = new List<Element>();

                    foreach (var modifiedNotMatchedElement in modifiedNotMatchedElements)
                    {
                        if (RuleMatchedWithElement(document, modifiedNotMatchedElement, selectedWorkset))
                        {
                            SetValidWorksetForElement(modifiedNotMatchedElement, revitWorkset.Id);
                        }
                        else
                        {
                            notMatchedNotMatchedRuleElements.Add(modifiedNotMatchedElement);
                        }
                    }

                    // worksets is passed as null, so selectedWorkset is the workset used. Groups
                    // are removed from the remainder only when that workset is OnlyAllowForGroup.
                    GroupsValidation(document, notMatchedNotMatchedRuleElements, null, selectedWorkset);

                    if (notMatchedNotMatchedRuleElements.Any())
                    {
                        // Only elements still unplaced after the group check are offered for a
                        // manual workset choice.
                        WorksetManagerHelper.ShowChooseWorksetView(document, worksets, notMatchedNotMatchedRuleElements);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one rule of the configured workset passes for the element, with
        /// no category list given to the filter. A null or invalid element, or a workset with no
        /// rules, gives false.
        /// </summary>
        public static bool RuleMatchedWithElement(Document document, Element element, Soap.Models.Worksets guardainWorksets)
        {
            bool result = false;

            if (document != null && element != null && element?.IsValidObject == true)
            {
                if (guardainWorksets?.WorksetRules?.Any() == true)
                {
                    foreach (var rule in guardainWorksets.WorksetRules)
                    {
                        result = WorksetManagerHelper.GetWorksetRuleElementFilters(document, rule, element, null);

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps Revit's active workset to a configured one by name, exact first and then ignoring
        /// case. It returns null when no configured name matches or when worksets is null.
        /// </summary>
        public static Soap.Models.Worksets GetActiveWorkset(Document document, IList<Soap.Models.Worksets> worksets)
        {
            var activeWorksetId = document?.GetWorksetTable()?.GetActiveWorksetId();

            var revitActiveWorkset = WorksetManagerHelper.GetCurrentProjectWorksets(document)?.Where(x => x?.Id?.IntegerValue == activeWorksetId?.IntegerValue).FirstOrDefault();

            var guardainActiveWorkset = worksets?.Where(x => string.Equals(x?.WorksetName, revitActiveWorkset?.Name)).FirstOrDefault();

            if (guardainActiveWorkset == null)
            {
                guardainActiveWorkset = worksets?.Where(x => string.Equals(x?.WorksetName, revitActiveWorkset?.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            }

            return guardainActiveWorkset;
        }

        /// <summary>
        /// Second pass over elements the automatic run could not place. It applies only when the
        /// active configured workset, searched among those marked AddedToProject, has
        /// OnlyAllowElementThatMatchesRules on and has rules. Each element matching a rule is moved
        /// onto Revit's active workset, and the rest are shown in the choose-workset view. It
        /// returns true only when that view was shown. The list passed in is read but not changed.
        /// </summary>
        public static bool ManageElementsForActiveWorkset(Document document, IList<Soap.Models.Worksets> guardainWorksets, List<Element> elementsNotMatchedFromRunRuleAutomatically, Stopwatch stopwatch=null, OperationTracker ot = null)
        {
            if (ot == null)
            {
                ot = new OperationTracker();
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ManageElementsForActiveWorkset()", () => ot);

            bool result = false;

            if (elementsNotMatchedFromRunRuleAutomatically != null && elementsNotMatchedFromRunRuleAutomatically.Any())
            {
                // Only ids are kept, and each element is fetched again from the document below.
                // Elements deleted since they were listed then come back null or invalid and are
                // skipped.
                var elementsIdNotMatchedFromRunRuleAutomatically = elementsNotMatchedFromRunRuleAutomatically.Select(x => x.Id).ToList();

                var worksets = guardainWorksets.Where(x => x?.AddedToProject == true).ToList();

                DiagnosticLogging.Instance.LogIfEnabled(() => $"worksets.Count: {worksets.Count}", () => ot);

                // Revit's active workset. It is the target for every element below that matches a
                // rule.
                var activeWorksetId = document.GetWorksetTable().GetActiveWorksetId();

                var revitActiveWorkset = WorksetManagerHelper.GetCurrentProjectWorksets(document)?.Where(x => x.Id.IntegerValue == activeWorksetId.IntegerValue).FirstOrDefault();

                var guardainActiveWorkset = GetActiveWorkset(document, worksets);

                DiagnosticLogging.Instance.LogIfEnabled(() => "revitActiveWorkset: " + revitActiveWorkset?.Name, () => ot);

                DiagnosticLogging.Instance.LogIfEnabled(() => "guardainActiveWorkset: " + guardainActiveWorkset?.WorksetName , () => ot);

                if (guardainActiveWorkset?.OnlyAllowElementThatMatchesRules == true && guardainActiveWorkset?.WorksetRules?.Any() == true)
                {
                    List<Element> elementNotMatchedFromOnlyAllowElements = new List<Element>();

                    DiagnosticLogging.Instance.LogIfEnabled(() => $"elementsIdNotMatchedFromRunRuleAutomatically.Count: {elementsIdNotMatchedFromRunRuleAutomatically.Count}", () => ot);

                    foreach (ElementId notMatchedId in elementsIdNotMatchedFromRunRuleAutomatically)
                    {
                        var notMatchedElementItem = document.GetElement(notMatchedId);
                        if (notMatchedElementItem?.IsValidObject == true)
                        {
                            // Each rule is applied on its own. A miss adds the element and a later
                            // match removes it again, and the first match ends the loop, so the end
                            // result is "matches any rule".
                            foreach (var ruleItem in guardainActiveWorkset.WorksetRules)
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(() => "processing ruleItem: " + ruleItem?.RuleName, () => ot.Forward());

                                var filterForElements = WorksetManagerHelper.GetWorksetRuleElementFilters(document, ruleItem, notMatchedElementItem, null);

                                if (filterForElements)
                                {
                                    // For a Grid, only its multi-segment grid is written. A grid
                                    // that belongs to none is left unchanged here.
                                    if (notMatchedElementItem is Grid grid)
                                    {
                                        var multiSegmentGridId = MultiSegmentGrid.GetMultiSegementGridId(grid);
                                        if (multiSegmentGridId != ElementId.InvalidElementId)
                                        {
                                            var multiSegmentGridElement = document.GetElement(multiSegmentGridId);

                                            UpdateWorksetId(revitActiveWorkset.Id, multiSegmentGridElement);
                                        }
                                    }
                                    else
                                    {
                                        UpdateWorksetId(revitActiveWorkset.Id, notMatchedElementItem);
                                    }


                                    // Removes the entry that an earlier failing rule added for
                                    // this same element.
                                    if (elementNotMatchedFromOnlyAllowElements?.Any() == true)
                                    {
                                        var itemToRemove = elementNotMatchedFromOnlyAllowElements
                                        .Where(x => x.Id.GetIdValue() == notMatchedElementItem.Id.GetIdValue() && x?.IsValidObject == true)
                                        .FirstOrDefault();

                                        if (itemToRemove != null)
                                        {
                                            elementNotMatchedFromOnlyAllowElements.Remove(itemToRemove);
                                        }
                                    }

                                    break;
                                }
                                else
                                {
                                    // The element is added once, even when several rules fail for
                                    // it.
                                    var elementExists = elementNotMatchedFromOnlyAllowElements?.Where(x => x?.IsValidObject == true).Any(x => x.Id.GetIdValue() == notMatchedElementItem.Id.GetIdValue());
                                    if (elementExists != true)
                                    {
                                        elementNotMatchedFromOnlyAllowElements.Add(notMatchedElementItem);
                                    }

                                }
                            }
                        }

                    }

                    // Timing and the optional message box happen only when elements remain. A
                    // stopwatch passed in keeps running if every element was placed.
                    if (elementNotMatchedFromOnlyAllowElements?.Any() == true)
                    {
                        result = true;

                        if (stopwatch != null)
                        {
                            stopwatch.Stop();

                            // The elapsed time is shown only while SoapApplication.IsSecretModeOn
                            // is set. The stopwatch is stopped either way.
                            if (SoapApplication.IsSecretModeOn)
                                MessageDialog.ShowOKDialog($"Time taken: {stopwatch.ElapsedMilliseconds} ms", MessageDialogStyle.Information);
                        }

                        
                        DiagnosticLogging.Instance.LogIfEnabled(() => $"elementNotMatchedFromOnlyAllowElements.Count: {elementNotMatchedFromOnlyAllowElements.Count}", () => ot);
                        SoapApplication.EmitElementIdsToDL(document, elementNotMatchedFromOnlyAllowElements, " - ", ot.Forward());

                        DiagnosticLogging.Instance.LogIfEnabled(() => "elementNotMatchedFromOnlyAllowElements: " + string.Join(Environment.NewLine, elementNotMatchedFromOnlyAllowElements.Select(x => x.Name)), () => ot);

                        DiagnosticLogging.Instance.LogIfEnabled(() => "calling ShowChooseWorksetView" , () => ot);
                        // worksets here is the AddedToProject subset, so the view is given only
                        // those configured worksets.
                        WorksetManagerHelper.ShowChooseWorksetView(document, worksets, elementNotMatchedFromOnlyAllowElements);
                    }
                }
            }

            return result;

        }

        /// <summary>
        /// Runs SetAndFetchElementWorkset_WithoutTransaction inside its own Revit transaction and
        /// returns its rows. Null or empty input returns null without opening a transaction.
        /// </summary>
        public static IList<DisplayElement> SetAndFetchElementWorkset_WithTransaction(Document document, List<Element> elements, Workset revitWorkset, ProgressViewHelper progressHelper)
        {
            IList<DisplayElement> elementsWithWorksetAddedFromTreeView = null;

            if (elements != null && elements.Any())
            {
                using (Transaction tran = new Transaction(document, Resources.WorksetManagerView_UpdateWorkset_TransactionName))
                {
                    try
                    {
                        tran.Start();
                        // The result is assigned only if the update finishes, so an exception
                        // thrown during the update leaves it null.
                        elementsWithWorksetAddedFromTreeView = SetAndFetchElementWorkset_WithoutTransaction(elements, revitWorkset, progressHelper);
                        tran.Commit();
                    }
                    catch
                    {
                        // Discards every workset write made before the failure. The exception is
                        // not rethrown, so callers see only the null result.
                        tran.RollBack();
                    }
                }
            }

            return elementsWithWorksetAddedFromTreeView;
        }

        /// <summary>
        /// Moves each element to revitWorkset and returns one DisplayElement row per element whose
        /// workset actually changed, with no duplicate element ids. Elements already on that
        /// workset, and grids handled through their multi-segment grid, get no row. It returns null
        /// for null or empty input, and it needs a transaction opened by the caller.
        /// </summary>
        public static IList<DisplayElement> SetAndFetchElementWorkset_WithoutTransaction(List<Element> elements, Workset revitWorkset, ProgressViewHelper progressHelper)
        {
            IList<DisplayElement> elementsWithWorksetAddedFromTreeView = null;

            if (elements != null && elements.Any())
            {
                int totalElements = elements.Count();

                int elementsConverted = 0;

                elementsWithWorksetAddedFromTreeView = new List<DisplayElement>();

                foreach (var elementItem in elements)
                {
                    elementsConverted++;

                    // Example: with 4 elements, the indices passed are 1, 2, 3 and 4, each against
                    // a total of 4.
                    progressHelper?.SetProgress(progressText: "Setting element's workset", currentIndex: elementsConverted, totalNumber: totalElements);

                    var result = SetValidWorksetForElement(elementItem, revitWorkset.Id);

                    if (result)
                    {
                        if (!elementsWithWorksetAddedFromTreeView.Any(x => x.ElementId == elementItem.Id.GetIdValue()))
                        {
                            // to refetch elements.
                            var elementRowItem = DisplayElement.Create(elementItem, revitWorkset.Name);

                            elementsWithWorksetAddedFromTreeView.Add(elementRowItem);
                        }

                    }
                }
            }

            // Called without arguments after the loop, including when there was nothing to
            // process.
            progressHelper?.SetProgress();

            return elementsWithWorksetAddedFromTreeView;
        }

        /// <summary>
        /// Returns true only when it wrote a new value to the element's own workset parameter. It
        /// returns false when the element is invalid, when the value was already set, or when the
        /// parameter is missing or read-only or worksetId is null. In that last case a Grid still
        /// has its multi-segment grid moved through UpdateWorksetId, yet the result is false.
        /// </summary>
        public static bool SetValidWorksetForElement(Element element, WorksetId worksetId)
        {
            if (element?.IsValidObject == true)
            {
                var parameter = element.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);

                if (parameter != null && !parameter.IsReadOnly && worksetId != null)
                {
                    if (parameter.AsInteger() != worksetId.IntegerValue)
                    {
                        parameter.Set(worksetId.IntegerValue);

                        return true;
                    }
                }
                else
                {
                    if (element is Grid grid)
                    {
                        var multiSegmentGridId = MultiSegmentGrid.GetMultiSegementGridId(grid);

                        if (multiSegmentGridId != ElementId.InvalidElementId)
                        {
                            var multiSegmentGridElement = element.Document?.GetElement(multiSegmentGridId);

                            UpdateWorksetId(worksetId, multiSegmentGridElement);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies SetValidWorksetForElement to each element and ignores the results. A null list
        /// does nothing.
        /// </summary>
        private static void SetValidWorksetForElements(Workset revitWorkset, List<Element> notMatchedElements)
        {
            notMatchedElements?.ForEach(elementItem =>
            {
                SetValidWorksetForElement(elementItem, revitWorkset.Id);
            });
        }

        /// <summary>
        /// True only when the list is non-empty and the element passes every filter. A null or
        /// empty list gives false, and the first failing filter stops the check.
        /// </summary>
        [Obsolete]
        private static bool IsFilterPassedForElement(List<ElementFilter> elementFilters, Element element)
        {
            bool isFilterPassed = false;

            if (elementFilters != null && elementFilters.Any())
            {
                isFilterPassed = true;

                foreach (var elementFilter in elementFilters)
                {
                    if (!elementFilter.PassesFilter(element))
                    {
                        isFilterPassed = false;
                        break;
                    }
                }
            }

            return isFilterPassed;
        }

        /// <summary>
        /// Moves elements to revitWorkset and records them in a tree. A node for the workset is
        /// added under treeRootLevel, which is created through WorksetTreeSource.GetRootLevel when
        /// null, unless a node with that caption already exists (ignoring case). Each element whose
        /// workset changed gets a child node captioned from its category name, element name and id.
        /// It returns the root, not the workset node.
        /// </summary>
        [Obsolete]
        public static WorksetTreeSource SetAndFetchElementWorkset_WithoutTransaction_TreeView(IEnumerable<Element> elements, Workset revitWorkset, ProgressViewHelper progressHelper, WorksetTreeSource treeRootLevel= null)
        {
            WorksetTreeSource worksetTreeSource = null;

            if (elements != null && elements.Any())
            {
                int totalElements = elements.Count();

                int elementsConverted = 0;

                if (treeRootLevel==null)
                {
                    treeRootLevel = WorksetTreeSource.GetRootLevel();
                }

                // Caption comparison ignores case here, so worksets whose names differ only in
                // case share one node.
                if (!treeRootLevel.Dependencies.Any(x => string.Equals(x.Caption, revitWorkset.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    worksetTreeSource = new WorksetTreeSource
                    {
                        Parent = treeRootLevel,
                        GroupName = treeRootLevel.Caption,
                        Caption = revitWorkset.Name,
                        Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
                    };

                    treeRootLevel.Dependencies.Add(worksetTreeSource);
                }

                foreach (var elementItem in elements)
                {
                    elementsConverted++;

                    progressHelper?.SetProgress(progressText: "Setting element's workset", currentIndex: elementsConverted, totalNumber: totalElements);

                    var result = SetValidWorksetForElement(elementItem, revitWorkset.Id);

                    if (result)
                    {
                        if (!worksetTreeSource.Dependencies.Any(x => string.Equals(x.Caption, elementItem.Name)))
                        {
                            // to refetch elements.

                            var elementRowItem = new WorksetTreeSource
                            {
                                Parent = worksetTreeSource,
                                GroupName = worksetTreeSource.Caption,
                                Caption = string.Format(Resources.WorksetManager_ElementInformation, elementItem.Category.Name, elementItem.Name, elementItem.Id.GetIdValue())
                            };

                            worksetTreeSource.Dependencies.Add(elementRowItem);
                        }

                    }
                }
            }

            progressHelper?.SetProgress();

            return treeRootLevel;
        }
    }
}
