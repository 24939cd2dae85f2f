/*
 * Works out which dependents of the elements being deleted should be deleted with them, then trims
 * that list for special kinds of selection. GetDependentElementsToDelete first asks
 * CanSkipDeleteNCheckForWorkShared whether to skip the check. In a workshared document that method
 * also tries to check out the selection and the worksets of related views. If the check is not
 * skipped, it sorts the selection into kinds, collects dependents through GetDependentElements and
 * hands both to GetApplicableDependentElementIds. The Exclude helpers then receive the list object
 * that is returned. ApplyDeleteProtectionRulesForDeleteOtherConditions keeps only the elements
 * that pass a rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Soap.Utils;
using Soap.Extensions;
using System.Configuration.Provider;
using Soap.NestedCondition;
using Autodesk.Revit.DB.Electrical;
using System.Windows;
using Autodesk.Revit.Attributes;
using CommandData = Autodesk.Revit.UI.ExternalCommandData;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;


namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// Returns null when the selection is null or empty, when the workshared check says to
            /// skip, or when an exception is thrown before the result is assigned. The out list
            /// starts empty and is replaced by the one GetApplicableDependentElementIds produces.
            /// The Exclude helpers are given the same list object that result refers to, so any
            /// removals they make show up in the returned value.
            /// </summary>
            private static List<ElementId> GetDependentElementsToDelete(Document document, View activeView, IEnumerable<ElementId> filteredElementIds, out List<ElementId> dependentElements_withRules)
            {
                OperationTracker ot = OperationTracker.NewEntry();
                // The lambdas defer building the message until logging is enabled. Entry, error
                // and exit messages share the same tracker, so they can be matched up.
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - Binding_Execute_Delete", () => ot);
                List<ElementId> result = null;
                dependentElements_withRules = new List<ElementId>();

                try
                {
                    if (filteredElementIds != null && filteredElementIds.Any() && !CanSkipDeleteNCheckForWorkShared(document, filteredElementIds))
                    {
                        bool deletingSystemFamilyInstances = false;
                        bool deletingWallSweeps = false;
                        bool deletingReveals = false;
                        bool deletingSharedNestedFamilies = false;
                        bool deletingLineStyles = false;

                        List<Element> deletingElements = new List<Element>();
                        foreach (ElementId id in filteredElementIds)
                        {
                            // GetElement yields null for ids that do not resolve in the document,
                            // so WhereNN is applied before any type tests.
                            deletingElements.Add(document.GetElement(id));
                        }
                        deletingElements = deletingElements.WhereNN().ToList();

                        // Instances whose family category has CategoryType Internal count as
                        // system family instances. The null-conditional chain leaves the flag
                        // false when an instance has no symbol, family or category.
                        if (deletingElements != null && deletingElements.Any(x => x is FamilyInstance && (x as FamilyInstance)?.Symbol?.Family?.FamilyCategory != null && (x as FamilyInstance)?.Symbol?.Family?.FamilyCategory.CategoryType == CategoryType.Internal))
                        {
                            deletingSystemFamilyInstances = true;
                        }
                        if (deletingElements != null)
                        {
                            // This is true for any family instance whose family is not in-place.
                            // Instances with an unknown family give null, which does not equal
                            // false, so they do not set the flag.
                            deletingSharedNestedFamilies = deletingElements.Any(x => x is FamilyInstance && (x as FamilyInstance)?.Symbol?.Family?.IsInPlace == false);
                        }

                        if (deletingElements != null)
                        {
                            deletingWallSweeps = deletingElements.Any(x => x is WallSweep);
                        }
                        if (deletingElements != null)
                        {
                            deletingReveals = deletingElements.Any(x => x is Reveal);
                        }
                        if (deletingElements != null)
                        {
                            deletingLineStyles = deletingElements.Any(x => x is LineStyle);
                        }

                        // In-place family instances also raise deletingLineStyles. That flag is
                        // therefore true for a selection with either a LineStyle or an in-place
                        // instance.
                        if (deletingElements != null && deletingElements.Any(x => x is FamilyInstance && (x as FamilyInstance)?.Symbol?.Family?.IsInPlace == true))
                        {
                            deletingLineStyles = true;
                        }



                        // Dependents are gathered from the original id list, not from
                        // deletingElements, so ids that did not resolve are still passed in and
                        // are skipped inside.
                        IEnumerable<ElementId> dependentElementIds = GetDependentElements(document, filteredElementIds);

                        // The selection is passed as raw id values from GetIdValue rather than as
                        // ElementId objects.
                        List<ElementId> dependentElementIdsToDelete = GetApplicableDependentElementIds(document,
                            activeView,
                            deletingElements?.Select(x => x.Id.GetIdValue()).ToList(),
                            dependentElementIds,
                            deletingWallSweeps,
                            deletingSystemFamilyInstances,
                            deletingReveals,
                            deletingSharedNestedFamilies,
                            deletingLineStyles,
                            out dependentElements_withRules
                        );
                        result = dependentElementIdsToDelete;

                        //special case - delete with group selections - Exclude Items
                        List<Element> groupElements = deletingElements?.Where(x => x is Group).ToList();
                        if (groupElements != null && groupElements.Any())
                        {
                            ExcludeGroupItemsForSelectedGroup(document, dependentElementIdsToDelete, groupElements);
                        }

                        //special case - delete with CAD Import/link selection (ImportInstance) - Exclude Import Symbol (Type)
                        List<Element> importInstanceElements = deletingElements?.Where(x => x is ImportInstance).ToList();
                        if (importInstanceElements?.Any() == true)
                        {
                            ExcludeImportSymbolTypeFromCADImportOrLink(document, dependentElementIdsToDelete, deletingElements);
                        }

                        //special case - Exclude NonEssential Integrated WallSweep and Reveals
                        List<Element> wallElements = deletingElements?.Where(x => x is Wall).ToList();
                        // The wall exclusion runs only when the selection holds a wall and the
                        // dependent list still holds at least one WallSweep after the earlier
                        // exclusions.
                        List<ElementId> wallSweepAndRevealDependentsList = dependentElementIdsToDelete?.Where(x => document.GetElement(x) is WallSweep).ToList();

                        if (wallElements != null && wallElements.Any() && wallSweepAndRevealDependentsList != null && wallSweepAndRevealDependentsList.Any())
                        {
                            ExcludeIntegratedWallSweepAndReveals(document, dependentElementIdsToDelete, wallElements, wallSweepAndRevealDependentsList);
                        }

                        //special case - delete with Nested family instance selection - Exclude Shared Nested Family (Type)
                        List<FamilyInstance> familyInstances = dependentElementIdsToDelete?.Where(x => document.GetElement(x) is FamilyInstance).Select(y => document.GetElement(y) as FamilyInstance).ToList();

                        if (familyInstances != null && familyInstances.Any())
                        {
                            ExcludeSharedNestedFamilies(dependentElementIdsToDelete, familyInstances);
                        }

                        //special case - delete with Assembly instance selection - Exclude All dependents members
                        List<Element> assemblyInstanceElements = deletingElements?.Where(x => x is AssemblyInstance).ToList();
                        if (assemblyInstanceElements != null && assemblyInstanceElements.Any())
                        {
                            ExcludeAssemblyElementsForSelectedInstance(document, dependentElementIdsToDelete, assemblyInstanceElements);
                        }

                        // View handles are picked out with the ViewHandle extension rather than by
                        // type, and any views they relate to are trimmed from the dependents.
                        List<Element> viewElements = deletingElements?.Where(x => x.ViewHandle()).ToList();
                        if (viewElements != null && viewElements.Any())
                        {
                            ExcludeViewsRelatedToSelectedViewHandles(document, dependentElementIdsToDelete, viewElements);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed. If it occurs after result is
                    // assigned, the caller gets the list in whatever state the exclusions had
                    // reached.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - Binding_Execute_Delete", () => ot);
                }
                return result;
            }

            /// <summary>
            /// Passing a null filter to Element.GetDependentElements returns every dependent. Each
            /// element's dependents drop the selected ids, and the final Except both removes them
            /// again and removes duplicates. For example, with two selected walls that share a
            /// dependent id, that id appears once. The result is deferred, so filteredElementIds is
            /// enumerated again when the caller reads it.
            /// </summary>
            private static IEnumerable<ElementId> GetDependentElements(Document document, IEnumerable<ElementId> filteredElementIds)
            {
                List<ElementId> dependentElementsDuplicate = new List<ElementId>();
                foreach (ElementId eleId in filteredElementIds) //dependents also needs to be included 
                {
                    Element ele = document.GetElement(eleId);
                    if (ele != null)
                    {
                        IEnumerable<ElementId> dependentEles = ele.GetDependentElements(null)?.Except(filteredElementIds);
                        if (dependentEles != null)
                        {
                            dependentElementsDuplicate.AddRange(dependentEles);
                        }
                    }
                }

                return dependentElementsDuplicate.Except(filteredElementIds);
            }

            /// <summary>
            /// Builds the feature condition set once, then evaluates each dependent that resolves
            /// to an element in its own delete-protection context. Ids that do not resolve, or that
            /// fail the rule, are left out. An empty list is returned for null or empty input or a
            /// null rule, never null.
            /// </summary>
            private static IEnumerable<ElementId> ApplyDeleteProtectionRulesForDeleteOtherConditions(Document document,
                List<ElementId> dependentElementIdsToDelete,
                IOrderableRule rule,
                List<ElementId> dependentElements_withRules = null)
            {
                List<ElementId> result = new List<ElementId>();

                if (dependentElementIdsToDelete != null && dependentElementIdsToDelete.Any() && rule != null)
                {
                    FeatureConditionSet fc = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.DeleteProtectionOnlyDeleteOther, false, 1);

                    List<Element> dependentElementsToDelete = dependentElementIdsToDelete.Select(x => document.GetElement(x)).WhereNN().ToList();
                    if (dependentElementsToDelete != null && dependentElementsToDelete.Any())
                    {
                        foreach (Element ele in dependentElementsToDelete)
                        {
                            ConditionEvaluationContext gec = ConditionEvaluationContext.PrepareFor_DeleteProtectionEvaluation(ele, document);
                            if (rule != null && rule.DoesPass(gec, fc))
                            {
                                result.Add(ele.Id);
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// True means skip the dependent check. That happens when worksharing checkout does not
            /// return as many ids as were requested, or when a selected level has views whose
            /// worksets cannot all be checked out. A document that is not workshared always returns
            /// false.
            /// </summary>
            private static bool CanSkipDeleteNCheckForWorkShared(Document document, IEnumerable<ElementId> filteredElementIds)
            {
                bool result = false;

                if (document.IsWorkshared)
                {
                    // A null checkout result is treated as an empty list. Any non-empty selection
                    // then fails the count comparison below and the method returns true.
                    List<ElementId> checkedOutElementIds = RevitUtils.TryCheckoutElements(document, filteredElementIds)?.ToList() ?? new List<ElementId>();
                    // Only the counts are compared, not which ids came back.
                    if (checkedOutElementIds.Count() == filteredElementIds.Count()) //all filtered elements have successfully changed to editable - because of deep worksharing
                    {
                        foreach (ElementId id in filteredElementIds)
                        {
                            Element ele = document.GetElement(id);
                            if (ele is Level level)//for levels auto-switch/checkout all views attached to those levels - because of deep worksharing
                            {
                                // Every view in the document is scanned, and the ones whose
                                // GenLevel is this level are kept. Views with no associated level
                                // give a null GenLevel and are ignored.
                                List<View> views = new FilteredElementCollector(document).OfClass(typeof(View)).OfType<View>().Where(y => y.GenLevel?.Id == level.Id).ToList();
                                if (views != null && views.Any())
                                {
                                    // The worksets of each view and its dependent views are
                                    // merged, and duplicates are removed. Without that, the count
                                    // comparison with the checkout result would be thrown off.
                                    List<WorksetId> worksetIdList = views.SelectMany(v => RevitUtils.GetViewAndDependentViewsWorksetIds(document, v)).Distinct().ToList();
                                    if (worksetIdList != null && worksetIdList.Any() && RevitUtils.CheckoutWorkset(document, worksetIdList).Count != worksetIdList.Count())
                                    {
                                        result = true; //revert back to old design
                                        // Processing stops at the first level that fails. Elements
                                        // later in the selection get no workset checkout.
                                        break;
                                    }
                                }
                            }
                            else if (ele is View view)
                            {
                                // For views, the checkout result is not inspected, so a failed
                                // checkout here does not cause a skip.
                                if (view.WorksetId != null && view.WorksetId.IntegerValue != ElementId.InvalidElementId.GetIdValue())
                                {
                                    RevitUtils.CheckoutWorkset(document, RevitUtils.GetViewAndDependentViewsWorksetIds(document, view));
                                }
                            }
                            else if (ele != null && ele.Category?.Id?.GetIdValue() == (int)BuiltInCategory.OST_Cameras)
                            {
                                Element cameraElement = ele;
                                if (cameraElement.WorksetId != null && cameraElement.WorksetId.IntegerValue != ElementId.InvalidElementId.GetIdValue())
                                {
                                    RevitUtils.CheckoutWorkset(document, RevitUtils.GetViewAndDependentViewsWorksetIds(document, cameraElement));
                                }
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }
    }
}
