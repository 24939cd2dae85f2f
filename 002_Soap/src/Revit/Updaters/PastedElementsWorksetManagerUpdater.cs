/*
 * Revit updater that assigns worksets to the elements held in
 * ExecuteRuleHelper.CopyAndPasteElements, using the worksets and rules of the set applied to the
 * project. Execute returns early when the license is not authorized, when the updater is skipped,
 * when workset rules are paused, or when user settings turn off running automatically. For a
 * registered, active, workshared document, it tries each qualifying workset in name order for each
 * valid element. Group validation runs first and rule execution second, and the first match ends
 * the search for that element. The collected elements then go to the active-workset step, and the
 * shared collection is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.WorksetManager;
using Soap.WorksetManager.Helpers;

namespace Soap.Revit.Updaters
{
    public class PastedElementsWorksetManagerUpdater : IUpdater
    {
        /// <summary>
        /// Both fields are static, so each construction overwrites them, and every instance returns
        /// the id of the most recently constructed one.
        /// </summary>
        static AddInId addInId = null;
        static UpdaterId updaterId = null;
        public PastedElementsWorksetManagerUpdater(AddInId id)
        {
            addInId = id;
            updaterId = new UpdaterId(addInId, new Guid("90924b1c-c31d-4fd3-b77e-ca39f36b1169"));
        }
        public void Execute(UpdaterData data)
        {
			var ot = OperationTracker.NewEntry();

			if (!SoapApplication.LicenseInfo_IsAuthorized)
			{
				DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(PastedElementsWorksetManagerUpdater)}.Execute()", ot);
				return;
			}

			DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(PastedElementsWorksetManagerUpdater)}.Execute()", () => ot);
			
            if (SoapApplication.SkipWorksetManagerUpdater || !GuardianPausedFeatureFlags.IsWorksetManagerRulesActive)
				return;

			var document = data.GetDocument();
            try
            {
                // Only an explicit false stops the run. A null settings object gives null, not
                // false, so processing continues.
                var showSelectRuleDialog = document.GetApplicableUserInteractionSettings()?.EnableRunWorkSetAutomatically == false;

                if (showSelectRuleDialog)
                    return;

				DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Basic checks done", () => ot);

				if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document) && document?.IsWorkshared == true)
				{
					DiagnosticLogging.Instance.LogIfEnabled(1, () => $"getting set", () => ot);
					var appliedSet = document.GetSetInfoFromProject();

					// A null or empty workset list skips rule processing but still reaches the
					// Clear below.
					if (appliedSet?.Worksets?.Any() == true)
					{
						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"appliedSet {appliedSet.SetName}", () => ot);
						var addedPasteElements = new List<Element>();

						document.EnsureWorksetAvailableInProject(appliedSet);

						// Ordering by name decides the winner when an element matches several
						// worksets. For example, if both "A-Walls" and "B-Walls" match, the break
						// assigns "A-Walls".
						var guardianWorksets = appliedSet.Worksets
							.Where(x => x.AddedToProject
							            && x?.WorksetRules?.Any() == true
							            && x.RunRuleAutomaticallyWhenNewElementAdded == true)
							.OrderBy(x => x.WorksetName)
							.ToList();

						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"guardianWorksets {guardianWorksets?.Count ?? 0}", () => ot);

						var onlyParameterRules = guardianWorksets
							?.Where(x => x?.WorksetRules?.Any() == true)
							.SelectMany(x => x?.WorksetRules
								?.Where(x => x?.ParameterRules?.Any() == true)
								.SelectMany(z => z?.ParameterRules));

						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"onlyParameterRules {onlyParameterRules?.Count() ?? 0}", () => ot);
						document.EnsureGuardainParameterTypeInParameterRule(onlyParameterRules);

						var categories = document?.GetCategories();

						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"categories {categories?.Count ?? 0}", () => ot);

						// IsValidObject drops recorded elements that are no longer valid in the
						// document, such as ones deleted after they were recorded.
						var validElements = ExecuteRuleHelper.CopyAndPasteElements?.Where(x => x?.IsValidObject == true).ToList();

						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"validElements {validElements?.Count() ?? 0}", () => ot);

						SoapApplication.EmitElementIdsToDL(document, validElements?.Select(x => x?.Id), " - ", ot.Forward());

						// One map is fetched for each Execute call and shared by every group check
						// in the loop below.
						var elementWorksetMapInfo = RevitSessionLocal.Instance.GetElementWorksetDictionary(document);

						foreach (var copyPasteElementItem in validElements)
						{
							foreach (var item in guardianWorksets)
							{
								// A workset is looked up by name for each element and set pair. If
								// it is not found in Revit, the loop moves on to the next set
								// entry.
								var workset = document.FindWorksetInRevit(item?.WorksetName);

								if (workset == null)
									continue;

								//First Group validation and implementation
								if (ExecuteRuleHelper.GroupsValidation(copyPasteElementItem, item, elementWorksetMapInfo))
								{
									DiagnosticLogging.Instance.LogIfEnabled(() => $"Workset assigned to elementName: {copyPasteElementItem.Name} (group)", () => ot);
									// A group match removes only this element from the collected
									// ones, so the active-workset step still sees the others.
									addedPasteElements.Remove(copyPasteElementItem);
									// After a group match, rule execution is not attempted for
									// this element.
									break;
								}

								//2nd Rules validation and implementation
								if (ExecuteRuleHelper.ExecuteRulesForCopyPasteElements(document, workset, copyPasteElementItem, item?.WorksetRules, categories, addedPasteElements))
								{
									// A true result means a rule handled this element, so later
									// worksets are not tried.
									break;
								}
							}
						}

						//Apply for active workset
						ExecuteRuleHelper.ManageElementsForActiveWorkset(document, appliedSet.Worksets, addedPasteElements, null, ot.Forward());
					}

					// The Clear sits inside the try block, so an exception thrown earlier leaves
					// the collection as it was.
					ExecuteRuleHelper.CopyAndPasteElements?.Clear();
				}
			}
            catch (Exception exceptionDetail)
            {
	            // Exceptions are shown to the user and then logged. The finally block logs the
	            // exit on every path after the document is fetched, including the early return for
	            // the settings check.
	            exceptionDetail.ShowGuardianExceptionDialog(document);
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Handled Error: {exceptionDetail.AllDetails()}", () => ot);
            }
            finally
            {
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(PastedElementsWorksetManagerUpdater)}.Execute()", () => ot);
			}
        }
        public string GetAdditionalInformation()
        {
            return "Get and update element(s) workset which are copied and pasted in current document";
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
            return "Guardian Workset Updater - Copy and Paste";
        }
    }
}
