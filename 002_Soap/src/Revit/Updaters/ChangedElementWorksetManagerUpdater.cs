/*
 * Revit dynamic updater that reapplies workset rules to elements modified in a transaction.
 * Execute stops early, in order, on an unauthorized licence, inactive workset-rule flag, skip
 * flag, a user setting that turns off automatic runs, or a document that is unregistered, inactive
 * or not workshared. It then loads the project's applied set, makes sure its worksets exist, and
 * passes the filtered modified elements and the set's added worksets, sorted by name, to the rule
 * helper. Errors are shown in a dialog and logged.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.WorksetManager;
using Soap.WorksetManager.Helpers;

namespace Soap.Revit.Updaters
{
    public class ChangedElementWorksetManagerUpdater : IUpdater
    {
        /// <summary>
        /// Static, so every new instance overwrites these and GetUpdaterId returns the values from
        /// the last constructed instance.
        /// </summary>
        static AddInId addInId;
        static UpdaterId updaterId;

        public ChangedElementWorksetManagerUpdater(AddInId id)
        {
            addInId = id;
            // A fixed GUID gives the same UpdaterId every session for the same add-in id.
            updaterId = new UpdaterId(addInId, new Guid("9260363b-3a2b-4a0e-b792-636fdb2c4877"));
        }

        public void Execute(UpdaterData data)
        {
            // Created before the licence check so even the unauthorized exit is logged under this
            // entry.
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ChangedElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", ot);
                return;
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ChangedElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", () => ot);
            // This return sits before the try, so no "Exiting" line is logged for it, unlike
            // returns inside the try.
            if (!GuardianPausedFeatureFlags.IsWorksetManagerRulesActive)
                return;

            Document document = null;
            try
            {
                if (SoapApplication.SkipWorksetManagerUpdater)
                    return;

                document = data.GetDocument();
                // Compared with false so that missing settings (null) still let the updater run.
                if (document.GetApplicableUserInteractionSettings(true)?.EnableRunWorkSetAutomatically == false)
                    return;

                if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document) && document?.IsWorkshared == true)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(1, () => "Basic checks done", () => ot);
                    var appliedSet = WorksetManagerHelper.GetSetInfoFromProject(document);
                    DiagnosticLogging.Instance.LogIfEnabled(1, () => "appliedSet: " + appliedSet?.SetName, () => ot);

                    // Needs at least one workset carrying at least one rule; otherwise nothing is
                    // done.
                    if (appliedSet?.Worksets?.Any() == true && appliedSet.Worksets.Any(x => x?.WorksetRules?.Any() == true))
                    {
                        WorksetManagerHelper.EnsureWorksetAvailableInProject(document, appliedSet);
                        var modifiedElementIds = data.GetModifiedElementIds();
                        if (modifiedElementIds != null && modifiedElementIds.Any())
                        {
                            // Keeps only instances, not types, that are still valid and belong to
                            // no group, i.e. whose GroupId equals InvalidElementId.
                            var modifiedElements = modifiedElementIds.Select(x => document.GetElement(x)).Where(x => x is not ElementType && x.IsValidObject && x.GroupId.GetIdValue() == ElementId.InvalidElementId.GetIdValue()).ToList();
                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"{nameof(modifiedElements)}: {modifiedElements?.Count}", () => ot);
                            SoapApplication.EmitElementIdsToDL(document, modifiedElements?.Select(x => x?.Id), " - ", ot.Forward());
                            // Only worksets flagged as added to the project are offered to the
                            // rules.
                            var worksets = appliedSet.Worksets.Where(x => x?.AddedToProject == true).OrderBy(x => x.WorksetName).ToList();
                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"{nameof(worksets)}: {worksets?.Count}", () => ot);
                            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Calling {nameof(ExecuteRuleHelper.ExecuteRulesForModifiedElements)}", () => ot);
                            ExecuteRuleHelper.ExecuteRulesForModifiedElements(document, modifiedElements, worksets, ot);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // document is still null here if the failure happened before or inside
                // GetDocument.
                e.ShowGuardianExceptionDialog(document);
                DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + e.AllDetails(), () => ot);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(ChangedElementWorksetManagerUpdater) + "." + nameof(Execute) + "()", () => ot);
            }
        }

        public string GetAdditionalInformation()
        {
            return "Get and update element(s) workset which are modified in current document";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.FloorsRoofsStructuralWalls;
        }

        public UpdaterId GetUpdaterId()
        {
            return updaterId;
        }

        public string GetUpdaterName()
        {
            return "Guardian Workset Updater - Modified";
        }
    }
}
