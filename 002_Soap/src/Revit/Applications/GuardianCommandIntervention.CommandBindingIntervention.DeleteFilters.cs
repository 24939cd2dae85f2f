/*
 * Static helpers for an intercepted delete command. They narrow the user's selection to element
 * ids that may really be deleted, gather room tags, and build a rule-filtered list of dependent
 * elements. A set of Exclude helpers then prune that dependent list in place through
 * ListUtils.RemoveItems: members of selected groups and assemblies, shared nested family
 * instances, wall sweeps or reveals whose type does not resolve, CAD import dependents, and views
 * tied to selected view handles. When pinned-element filtering leaves nothing to delete,
 * SoapApplication.RequireReviseDeleteBinding_DueToWarning is set. A monitor-mode logging call and
 * two data holders for rule matches and user events complete the class part.
 */
using Autodesk.Revit.DB;
using Autodesk.Windows;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.NestedCondition.Dialogs;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Resources = Soap.Properties.Resources;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// Builds the ids to delete in three passes: element types are dropped, text notes are
            /// dropped while the ribbon's "Edit TextTab" tab is active, and pinned elements are
            /// dropped unless they are RevitLinkInstances in a workshared document that pass
            /// IsRevitLinkSetToSharedSite. The result is distinct ids. Example: selection {wall A,
            /// pinned grid G, text note T} with the text tab active gives [A].
            /// </summary>
            private static IEnumerable<ElementId>? FilterElementsToDelete(Document document, IEnumerable<Element> selectedElementsToDelete, Soap.Utils.OperationTracker ot)
            {
                IEnumerable<ElementId>? filteredElementIdsToDelete;
                // Despite its name, this flag ends up recording whether any element left after the
                // text-note pass is pinned.
                var isTextEditableContext = false;

                // This query is deferred, so the Count in the log, the Any checks and the final
                // projection each enumerate the selection again.
                var filteredElements = selectedElementsToDelete?.Where(y => y is not ElementType);

                DiagnosticLogging.Instance.LogIfEnabled(() => $"filteredElements {filteredElements?.Count()}", () => ot);

                SoapApplication.EmitElementIdsToDL(document, filteredElements, " - ", ot.Forward());


                // The ribbon is consulted only when a text note is present, so selections without
                // text notes never touch ComponentManager.
                if (filteredElements?.Any(x => x is TextNote) == true)
                {
                    // The ribbon can be null, in which case text notes stay in the selection.
                    var ribbonControl = ComponentManager.Ribbon;
                    if (ribbonControl != null)
                    {
                        var textEditTab = ribbonControl.FindTab("Edit TextTab");

                        if (textEditTab != null && textEditTab.IsActive)
                        {
                            // Remove the text notes while the text edit tab is active
                            filteredElements = filteredElements?.Where(x => x is not TextNote);
                        }
                    }
                }

                // Evaluated after the text-note pass, so a pinned text note that was already
                // removed does not switch on pinned filtering.
                isTextEditableContext = filteredElements?.Where(x => x.Pinned)?.Any() == true;

                if (isTextEditableContext)
                {
                    // Remove pinned elements. However, pinned link instances in a workshared
                    // document are kept when the link is set to a shared site

                    filteredElementIdsToDelete = filteredElements?
                        .Where(x =>
                        {
                            if (x.Pinned)
                            {
                                // Only link instances get the exception; any other pinned element
                                // falls through to the false below.
                                if (x is RevitLinkInstance)
                                {
                                    // A pinned link in a non-workshared document, or with a null
                                    // document, is always dropped.
                                    if (document?.IsWorkshared ?? false)
                                    {
                                        return IsRevitLinkSetToSharedSite(x as RevitLinkInstance);
                                    }
                                }

                                return false;
                            }

                            return true;

                        })?
                        .Select(y => y.Id)
                        ?.Distinct()
                        ?.ToList();
                }
                else
                {
                    // With no pinned elements, every non-type element survives, apart from text
                    // notes removed by the ribbon check.
                    filteredElementIdsToDelete = filteredElements?
                        .Select(y => y.Id)
                        ?.Distinct()
                        ?.ToList();
                }

                // Empty selection silent issue fix
                if (filteredElementIdsToDelete is null || !filteredElementIdsToDelete.Any())
                {
                    // The warning flag is raised only when pinned filtering was in play and
                    // nothing is left. A selection made only of element types also empties the
                    // list but leaves the flag untouched.
                    if (isTextEditableContext)
                    {
                        SoapApplication.RequireReviseDeleteBinding_DueToWarning = true;
                    }
                }

                // Null when the incoming selection was null; otherwise a list, possibly empty.
                return filteredElementIdsToDelete;

            }

            /// <summary>
            /// A link counts as set to a shared site when its instance name does not contain the
            /// Common_NotShared resource text. A null instance returns false.
            /// </summary>
            private static bool IsRevitLinkSetToSharedSite(RevitLinkInstance revitLinkInstance)
            {
                if (revitLinkInstance != null)
                {
                    if (!revitLinkInstance.Name.Contains(Soap.Properties.Resources.Common_NotShared))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Returns the room tag ids first and then the ids of the passed elements. Elements
            /// that are not rooms contribute their own id but no tags, and duplicates are not
            /// removed.
            /// </summary>
            private static List<ElementId> GetRoomAndItsDependentTagElementIds(Document document, List<Element> roomsBeingDeleted)
            {
                List<ElementId> dependentTagElementIds = new List<ElementId>();

                if (document != null && roomsBeingDeleted != null && roomsBeingDeleted.Any())
                {
                    dependentTagElementIds.AddRange(GetRoomsDependentTagElementIds(document, roomsBeingDeleted));
                    dependentTagElementIds.AddRange(roomsBeingDeleted.Select(x => x.Id));
                }

                return dependentTagElementIds;
            }

            /// <summary>
            /// For each Room, asks Revit for its dependent elements of class SpatialElementTag and
            /// collects them. Elements of any other type are skipped, and a null document or empty
            /// list returns an empty list.
            /// </summary>
            private static List<ElementId> GetRoomsDependentTagElementIds(Document document, List<Element> roomsBeingDeleted)
            {
                List<ElementId> dependentTagElementIds = new List<ElementId>();

                if (document != null && roomsBeingDeleted != null && roomsBeingDeleted.Any())
                {
                    foreach (Element element in roomsBeingDeleted)
                    {
                        if (element is Autodesk.Revit.DB.Architecture.Room room)
                        {
                            var dependentIds = room.GetDependentElements(new ElementClassFilter(typeof(SpatialElementTag)));

                            if (dependentIds != null && dependentIds.Any())
                            {
                                dependentTagElementIds.AddRange(dependentIds);
                            }
                        }
                    }
                }

                return dependentTagElementIds;
            }

            /// <summary>
            /// Collects the ids of the given family instances whose family
            /// RevitUtils.IsSharedFamily reports as shared, then removes those instance ids from
            /// the dependent list. Instances with no symbol are ignored.
            /// </summary>
            private static void ExcludeSharedNestedFamilies(List<ElementId>? dependentElementIdsToDelete, List<FamilyInstance> dependentFamilyInstances)
            {
                List<ElementId>? sharedNestedFamilySymbols = new List<ElementId>();

                foreach (var familyInstance in dependentFamilyInstances)
                {
                    var family = familyInstance.Symbol != null ? familyInstance.Symbol.Family : null;

                    if (family != null)
                    {
                        if (RevitUtils.IsSharedFamily(family))
                        {
                            sharedNestedFamilySymbols.Add(familyInstance.Id);
                        }
                    }
                }

                if (sharedNestedFamilySymbols != null && sharedNestedFamilySymbols.Any())
                {
                    ListUtils.RemoveItems(dependentElementIdsToDelete, sharedNestedFamilySymbols);
                }
            }

            /// <summary>
            /// An id from wallSweepTypeIds is removed from the dependent list when its element's
            /// type id resolves to no element in the document.
            /// </summary>
            private static void ExcludeIntegratedWallSweepAndReveals(Document document, List<ElementId>? dependentElementIdsToDelete, List<Element> selectedWalls, List<ElementId> wallSweepTypeIds)
            {
                List<ElementId> nestedWallSweepOrReveals = new List<ElementId>();

                // Example: ids {S1, S2} where S1's type resolves and S2's does not leaves S1 in
                // the list and removes S2.
                foreach (var wallSweepTypeId in wallSweepTypeIds)
                {
                    var type = document.GetElement(wallSweepTypeId)?.GetTypeId();

                    if (document.GetElement(type) is null)
                    {
                        nestedWallSweepOrReveals.Add(wallSweepTypeId);
                    }
                }

                if (nestedWallSweepOrReveals != null && nestedWallSweepOrReveals.Any())
                {
                    ListUtils.RemoveItems(dependentElementIdsToDelete, nestedWallSweepOrReveals);
                }

            }

            /// <summary>
            /// Removes the member ids of each selected group from the dependent list, so a group's
            /// own members are not reported as dependents. The group ids themselves stay. Every
            /// entry is expected to resolve to a Group.
            /// </summary>
            private static void ExcludeGroupItemsForSelectedGroup(Document document, List<ElementId>? dependentElementIdsToDelete, List<Element> selectedGroupElements)
            {
                List<ElementId> groupItemsElementIds = new List<ElementId>();

                selectedGroupElements?.ForEach(x =>
                {
                    groupItemsElementIds.AddRange((document.GetElement(x.Id) as Group).GetMemberIds());
                });

                if (groupItemsElementIds?.Any() == true)
                {
                    ListUtils.RemoveItems(dependentElementIdsToDelete, groupItemsElementIds);
                }
            }

            /// <summary>
            /// Looks for CADLinkType ids in the dependent list. For each one that is the type of an
            /// element being deleted, every dependent of that type, collected with a null filter,
            /// is removed from the list.
            /// </summary>
            private static void ExcludeImportSymbolTypeFromCADImportOrLink(Document document, List<ElementId>? dependentElementIdsToDelete, List<Element> elementsBeingDeleted)
            {
                List<ElementId> cadImportElementIdsDependent = new List<ElementId>();

                var cadImportElementIdsBeingDeleted = dependentElementIdsToDelete?.Where(x => document.GetElement(x) is CADLinkType)?.ToList();

                if (cadImportElementIdsBeingDeleted != null && cadImportElementIdsBeingDeleted.Any())
                {
                    foreach (var cadImportElementIdBeingDeleted in cadImportElementIdsBeingDeleted)
                    {
                        var cadElement = document.GetElement(cadImportElementIdBeingDeleted);

                        if (elementsBeingDeleted != null &&
                            elementsBeingDeleted.Any(x => x.GetTypeId() == cadElement.Id))
                        {
                            cadImportElementIdsDependent.AddRange(cadElement.GetDependentElements(null).ToList());
                        }
                    }

                    if (cadImportElementIdsDependent != null && cadImportElementIdsDependent.Any())
                    {
                        ListUtils.RemoveItems(dependentElementIdsToDelete, cadImportElementIdsDependent);
                    }
                }

            }

            /// <summary>
            /// Turns raw dependent ids into elements and, for view or sheet deletion, drops
            /// dependents whose owner view is itself being deleted. The rest are filtered by
            /// validity, RevitUtils.IsValidDependentType and the category rule. The rule-filtered
            /// ids always go to the out parameter. The return value is that same list, or in secret
            /// mode every valid element without the rule pass. It returns null when there are no
            /// ids or no document, and the out list is then empty.
            /// </summary>
            private static List<ElementId> GetApplicableDependentElementIds(
                Document document,
                View activeView,
                List<long> elementsBeingDeletedIds,
                IEnumerable<ElementId> dependentElementIds,
                bool showDependentViews,
                bool isDeletingView,
                bool isDeletingSheet,
                bool isDeletingSchedule,
                bool strikeOutFloors,
                out List<ElementId> dependentElements_withRules)
            {

                IEnumerable<Element>? filteredDependentElements;
                List<Element> deletedElements = new List<Element>();

                dependentElements_withRules = new List<ElementId>();

                var isDeletingSheetOrSchedule = isDeletingSheet || isDeletingSchedule;

                if (document != null && dependentElementIds != null && dependentElementIds.Any())
                {
                    List<Element> dependentElements = new List<Element>();

                    // An id that no longer resolves gives a null entry here, which is passed on to
                    // ListUtils.WhereNN.
                    foreach (var dependentElementId in dependentElementIds)
                    {
                        dependentElements.Add(document.GetElement(dependentElementId));
                    }

                    // If delete view or sheet
                    if (isDeletingView || isDeletingSheet)
                    {
                        // Remove the child elements whose owner views are also being deleted along with them
                        filteredDependentElements = ListUtils.WhereNN(dependentElements)?
                            .Where(x => x.OwnerViewId != null &&
                            !(elementsBeingDeletedIds?.Contains(x.OwnerViewId.GetIdValue()) ?? false));
                    }
                    else
                    {
                        filteredDependentElements = ListUtils.WhereNN(dependentElements);
                    }

                    var applicableDependentElements = filteredDependentElements?.Except(deletedElements)?
                         .Where(x => x.IsValidObject && RevitUtils.IsValidDependentType(x) &&
                        RevitUtils.IsValidDependentElementCategoryForRuleBased(x, showDependentViews, isDeletingView, isDeletingSheetOrSchedule, strikeOutFloors));

                    dependentElements_withRules = applicableDependentElements?.Select(x => x.Id)?.ToList();

                    if (SoapApplication.IsSecretModeOn)
                    {
                        // In secret mode every valid dependent element is returned, without the rule based filtering
                        return filteredDependentElements?
                            .Where(x => x.IsValidObject)
                            .Select(x => x.Id)
                            ?.ToList();
                    }

                    return dependentElements_withRules;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Mirrors the group helper for assemblies: every selected element must resolve to an
            /// AssemblyInstance, and its member ids are removed from the dependent list. The
            /// assembly ids themselves are kept.
            /// </summary>
            private static void ExcludeAssemblyElementsForSelectedInstance(Document document, List<ElementId>? dependentElementIdsToDelete, List<Element> selectedAssemblyInstances)
            {
                // Exclude the members of the selected assembly instances

                List<ElementId> elementIdsInsideAssemblyInstance = new List<ElementId>();

                selectedAssemblyInstances?.ForEach(x =>
                {
                    elementIdsInsideAssemblyInstance.AddRange((document.GetElement(x.Id) as Autodesk.Revit.DB.AssemblyInstance).GetMemberIds());
                });

                if (elementIdsInsideAssemblyInstance?.Any() == true)
                {
                    ListUtils.RemoveItems(dependentElementIdsToDelete, elementIdsInsideAssemblyInstance);
                }
            }

            /// <summary>
            /// Maps each selected view handle to its related view through
            /// RevitUtils.GetRelatedViewByViewHandle, collecting ids uniquely. Those views are
            /// removed from the dependent list, which is left alone when it is null or empty.
            /// </summary>
            private static void ExcludeViewsRelatedToSelectedViewHandles(Document document, List<ElementId>? dependentElementIdsToDelete, List<Element> selectedViewHandles)
            {
                var viewIds = new List<ElementId>();

                selectedViewHandles?.ForEach(x =>
                {
                    ListUtils.AddSafeUnique(viewIds, RevitUtils.GetRelatedViewByViewHandle(document, x)?.Id);
                });

                if (viewIds?.Any() == true && dependentElementIdsToDelete is not null && dependentElementIdsToDelete.Any())
                {
                    ListUtils.RemoveItems(dependentElementIdsToDelete, viewIds);
                }
            }

            /// <summary>
            /// Records an intermediate user event on CommandMonitor using the master command
            /// setting: the Monitor mode label, an empty comment and empty UI fields, the setting's
            /// SendEmail flag, the override source and the intervention mode. It always returns
            /// true.
            /// </summary>
            private bool LogToUserEventAndSendEmail(Document document, string overrideSource = null, InterventionModeType interventionModeType = InterventionModeType.Monitor)
            {
                var postableCommandSettingsForLogEvents = MasterPostableCommandSetting;

                var commandName = postableCommandSettingsForLogEvents.CommandName;

                // Get project cookie from the document doing the save action
                var externalResourceCookie = SoapCommonUtils.GetProjectCookie(document);

                var userFileName = RevitUtils.GetProjectNameWithExtension(document, "-");

                var mode = Resources.DialogValue_ActivityInterventionMode_Monitor;
                var userComment = string.Empty;
                var uiModeType = string.Empty;
                var triggeringModelStatus = string.Empty;
                var triggeringJsonSource = string.Empty;

                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(
                    userComment,
                    mode,
                    postableCommandSettingsForLogEvents?.SendEmail == true,
                    uiModeType,
                    triggeringModelStatus,
                    triggeringJsonSource,
                    overrideSource,
                    interventionModeType,
                    null,
                    commandSettings: postableCommandSettingsForLogEvents
                );

                return true;
            }



            /// <summary>
            /// Pairs one selected element with the ids deleted along with it, the rule it matched
            /// and its protection setting.
            /// </summary>
            public class ElementAndMatchedRulesDetail
            {
                public Element? SelectedElement { get; set; }

                public IEnumerable<ElementId>? DeletedElements { get; set; }

                public IOrderableRule? MatchingRule { get; set; }

                public ElementProtectionExtensibleSetting? ElementProtectionExtensibleSettings { get; set; }
            }

            /// <summary>
            /// Carries the data for logging a rule-driven user event: the command setting, whether
            /// it records a cancel, the user's comment, the element infos, and any override source
            /// and mode. SelectedElements starts as an empty list, so it is non-null unless
            /// reassigned.
            /// </summary>
            public class UserEventDataForRules
            {
                public PostableCommandSettings? PostableCommandSettingsForLogEvents { get; set; }

                public bool IsForCancelEvent { get; set; } = false;

                public string UserComment { get; set; }

                public IList<ElementInfo>? DeletedElements { get; set; }

                public IList<ElementInfo>? SelectedElementInfoList { get; set; }

                public List<Element> SelectedElements { get; set; } = new List<Element>();

                public string OverrideSource { get; set; }

                public string ModeOnOverride { get; set; }

            }
        }
    }
}
