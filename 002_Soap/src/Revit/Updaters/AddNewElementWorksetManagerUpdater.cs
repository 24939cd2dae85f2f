/*
 * Runs workset-manager rules against elements just added to a registered, workshared Revit
 * document, as a dynamic model updater. Execute returns early on the licence check, the feature
 * flag, the skip flag and the user setting. It then keeps the valid non-type elements that sit on
 * the active workset and tries the project set's rule-bearing worksets on each, in name order.
 * Every rule run shares one parameterSyncCache, which then feeds set-wide group validation and the
 * active-workset step. Finally the new element ids are recorded in the session's element–workset
 * pairs.
 */
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.WorksetManager;
using Soap.WorksetManager.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Revit.DB;

namespace Soap.Revit.Updaters
{
    public class AddNewElementWorksetManagerUpdater : IUpdater
    {
        /// <summary>
        /// Static, so each construction overwrites the ids that every instance returns; the fixed
        /// GUID keeps the updater id the same for each construction.
        /// </summary>
        private static AddInId addInId;
        private static UpdaterId updaterId;

        public AddNewElementWorksetManagerUpdater(AddInId id)
        {
            addInId = id;
            updaterId = new UpdaterId(addInId, new Guid("94c3aeb8-0cb3-4197-b34a-0d44132c4c3b"));
        }

        public void Execute(UpdaterData data)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            // The licence check comes before the Entering log, and this return and the
            // feature-flag one sit outside the try, so neither writes the Exiting log.
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(AddNewElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", ot);
                return;
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(AddNewElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", () => ot);

            if (!GuardianPausedFeatureFlags.IsWorksetManagerRulesActive)
            {
                return;
            }

            // The watch is handed to ManageElementsForActiveWorkset below and is stopped here only
            // when no set was applied.
            var watch = Stopwatch.StartNew();
            watch.Start();

            // Read before the try so the catch block can pass the document to the error dialog.
            Document document = data.GetDocument();

            try
            {
                if (SoapApplication.SkipWorksetManagerUpdater)
                {
                    return;
                }

                var userSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);

                // Null settings fall through; only an explicit false stops the run.
                if (userSettings?.EnableRunWorkSetAutomatically == false)
                {
                    return;
                }

                var setApplied = false;

                if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document) && document?.IsWorkshared == true)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(1, () => "Basic checks done", () => ot);

                    // RevitLinkType derives from ElementType, so added link types are dropped here
                    // and gathered separately for each rule run below.
                    var newElements = data.GetAddedElementIds()?.Select(x => document?.GetElement(x))
                        .Where(x => x is not ElementType && x.IsValidObject)
                        .ToList();

                    if (newElements?.Any() == true)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(1, () => "Have newElements", () => ot);

                        SoapApplication.EmitElementIdsToDL(document, newElements, " - ", ot.Forward());

                        // get the workset managers set.
                        var appliedSet = WorksetManagerHelper.GetSetInfoFromProject(document);

                        DiagnosticLogging.Instance.LogIfEnabled(1, () => $"appliedSet: {appliedSet?.SetName}", () => ot);

                        // Without a set or its worksets the rules are skipped, but the new ids are
                        // still recorded at the end.
                        if (appliedSet != null && appliedSet.Worksets?.Any() == true)
                        {
                            //Mthod to ensure that workset exists from Worksets TAB in the Project browser
                            WorksetManagerHelper.EnsureWorksetAvailableInProject(document, appliedSet);

                            //Workset Rules execution
                            var guardianWorksets = appliedSet.Worksets
                                .Where(x => x.AddedToProject && x.WorksetRules?.Any() == true && x.RunRuleAutomaticallyWhenNewElementAdded == true)
                                .OrderBy(x => x.WorksetName);

                            // guardianWorksets is a lazy ordered query, so this Count and each
                            // element's loop below re-evaluate it.
                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"guardianWorksets: {guardianWorksets?.Count()}", () => ot);

                            // Flattens the parameter rules of every workset rule on those worksets
                            // into one sequence.
                            var onlyParameterRules = guardianWorksets?.Where(x => x.WorksetRules?.Any() == true)
                                .SelectMany(x => x?.WorksetRules?.Where(z => z?.ParameterRules?.Any() == true).SelectMany(z => z?.ParameterRules));

                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"onlyParameterRules: {onlyParameterRules?.Count()}", () => ot);

                            WorksetManagerHelper.EnsureGuardainParameterTypeInParameterRule(document, onlyParameterRules, true);

                            // Materialized once and reused for every element.
                            var categories = CategoryRuleHelper.GetCategories(document).ToList();
                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"categories: {categories?.Count()}", () => ot);

                            // Shared by all elements in this pass: rule runs fill it, group hits
                            // remove their element, and the set-wide steps after the loop consume
                            // it.
                            List<Element> parameterSyncCache = new();

                            // Cache List from Collector
                            var worksets = WorksetManagerHelper.GetCurrentProjectWorksets(document);
                            var activeWorksetId = document.GetWorksetTable().GetActiveWorksetId();

                            // Session map of elements to worksets, passed to per-element group
                            // validation.
                            var elementWorksetPair = RevitSessionLocal.Instance.GetElementWorksetDictionary(document);

                            foreach (var elem in newElements)
                            {
                                if(elem.WorksetId != null && activeWorksetId != null)
                                {
                                    // Only elements placed on the active workset get rules; for
                                    // example, with active workset 5, an element on 5 is processed
                                    // and one on 7 is left where it is.
                                    if(elem.WorksetId.IntegerValue == activeWorksetId.IntegerValue)
                                    {
                                        foreach (var guardianWorksetItem in guardianWorksets)
                                        {
                                            // An exact name match wins, and the case-insensitive
                                            // pass runs only when none exists, so rule name
                                            // "Walls" matches project workset "WALLS" only if
                                            // there is no "Walls".
                                            var workset = worksets?.Where(x => string.Equals(x.Name, guardianWorksetItem?.WorksetName)).FirstOrDefault();

                                            workset ??= worksets?.Where(x => string.Equals(x.Name, guardianWorksetItem?.WorksetName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                                            if (workset != null)
                                            {
                                                // The rules see the session element–workset map,
                                                // which is updated only after this pass, so the new
                                                // elements are not in it yet.
                                                var groupVavidationStatus = ExecuteRuleHelper.GroupsValidation(elem, guardianWorksetItem, elementWorksetPair);
                                                // A group validation hit abandons the remaining
                                                // worksets for this element and removes only this
                                                // element from the shared cache, so entries of
                                                // earlier elements in this pass stay.
                                                if (groupVavidationStatus)
                                                {
                                                    parameterSyncCache.Remove(elem);
                                                    break;
                                                }

                                                // Cache linked doc instances.
                                                var linkedDocInstancesCache = data.GetAddedElementIds()?.Select(x => document?.GetElement(x))
                                                    .Where(x => x is RevitLinkType && x.IsValidObject)
                                                    .ToList();

                                                // If any rule executed no matter what the state of the rule is, move to next element.
                                                var isWorksetRulesExecuted = ExecuteRuleHelper.ExecuteRulesForNewElements(
                                                    document,
                                                    elem,
                                                    workset,
                                                    guardianWorksetItem?.WorksetRules,
                                                    categories,
                                                    parameterSyncCache,
                                                    linkedDocInstancesCache);

                                                // The first workset whose rules run claims the
                                                // element, so with the name ordering "A-Arch" is
                                                // tried before "B-Struct" and B is never reached.
                                                if (isWorksetRulesExecuted == true)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Runs over the whole cache against all worksets of the set, not only
                            // those that run automatically.
                            ExecuteRuleHelper.GroupsValidation(
                                document,
                                parameterSyncCache,
                                appliedSet.Worksets);

                            // Its result decides below whether the watch is stopped.
                            setApplied = ExecuteRuleHelper
                                .ManageElementsForActiveWorkset(
                                    document,
                                    appliedSet.Worksets,
                                    parameterSyncCache,
                                    watch);
                        }

                        // When setApplied is true the watch is left running as handed to
                        // ManageElementsForActiveWorkset.
                        if (watch != null)
                        {
                            if (!setApplied)
                            {
                                watch.Stop();
                            }
                        }

                        // get existing doc and element list
                        var projectGuidString = MappingHelper.GetSoapDocumentCookie(document);

                        // Runs whether or not the rule block ran, keyed by the document's cookie,
                        // so these ids are in the session map on later runs.
                        RevitSessionLocal.Instance.AddNewElementsWorksetPairs(
                            document,
                            projectGuidString,
                            newElements.Select(x => x.Id).ToList());
                    }
                }
            }

            catch (Exception e)
            {
                // The exception is not rethrown; after the dialog and the log entry Execute
                // returns normally.
                StringUtils.ShowGuardianExceptionDialog(e, document);
                DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + e.AllDetails(), () => ot);
            }

            finally
            {
                // Reached only on paths that entered the try, including the skip-flag and
                // user-setting returns.
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(AddNewElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", () => ot);
            }
        }

        public string GetAdditionalInformation()
        {
            return "Get and update element(s) workset which are added in current document";
        }

        public ChangePriority GetChangePriority()
        {
            // Places this updater in Revit's FloorsRoofsStructuralWalls change-priority group.
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        public UpdaterId GetUpdaterId()
        {
            // Returns the id set by the most recent construction.
            return updaterId;
        }

        public string GetUpdaterName()
        {
            return "Guardian Workset Updater - Added";
        }

        /// <summary>
        /// Return ImportInstances.
        /// </summary>
        /// <param name="document"></param>
        /// <returns>ImportInstance list.</returns>
        [Obsolete]
        private static IEnumerable<Element> GetImportInstances(Document document)
        {
            // The collector is returned unenumerated, so the query runs only when the caller
            // iterates it.
            return new FilteredElementCollector(document).WhereElementIsNotElementType().OfClass(typeof(ImportInstance));
        }
    }
}
