/*
 * Runs in Revit's external-event context after worksharing is enabled, and applies the set and
 * workset held in WorksharingEnableViewModel.SelectedManagerTuple to the active project document.
 * Inside one transaction it renames the built-in worksets, creates each auto-add workset the
 * project lacks, saves the set info to the project and makes the chosen workset active. If
 * RunRules is set, it then evaluates each workset's rules, moves the matching elements under a
 * progress dialog and shows a report, all before the commit. An exception inside the transaction
 * is logged and shown, and everything is rolled back. Once the document qualifies, the shared
 * selection and RunRules flag are cleared whether the work succeeded or failed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Models;
using Soap.ProgressDialogs;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.WorksetManager;
using Soap.WorksetManager.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Media3D;

namespace Soap.Revit.ExternalEvents
{
    public class AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            var ot = OperationTracker.NewEntry();

            // The license check sits before the try, so an unauthorized run logs neither the
            // Entering nor the Exiting message.
            if (SoapApplication.LicenseInfo_IsAuthorized == false)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler) + "." + nameof(Execute) + "()", ot);
                return;
            }
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => { return "Entering - AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler.Execute()"; }, () => ot);

                //Skip the update because of user has cancelled the operation before this event had invoked.
                if (SoapApplication.SkipWorksetManagerUpdater)
                    return;

                // With workset rules switched off the handler returns inside the try, so the
                // finally still writes the Exiting log.
                if (GuardianPausedFeatureFlags.IsWorksetManagerRulesActive == false)
                    return;

                // The active UI document can be null; the null-conditional keeps doc null, so the
                // block below is skipped.
                var uiDoc = app.ActiveUIDocument_safe();

                var doc = uiDoc?.Document;

                // The block needs a workshared project document (not a family) and a pending
                // selection; when it is skipped, SelectedManagerTuple and RunRules are left as
                // they were.
                if (doc != null
                    && doc.IsWorkshared
                    && doc.IsFamilyDocument == false
                    && WorksharingEnableViewModel.SelectedManagerTuple != null)
                {
                    // One transaction covers the renames, workset creation, set save, active
                    // workset and rule moves, so a rollback in the catch undoes all of them
                    // together.
                    using (Transaction transaction = new Transaction(doc, Soap.Properties.Resources.WorkserManager_EnableWorksharing_TransactionName))
                    {
                        try
                        {
                            transaction.Start();

                            // Item1 is the set to apply, and Item2 is the workset item whose
                            // workset should end up active.
                            var _selectedSet = WorksharingEnableViewModel.SelectedManagerTuple.Item1;
                            var _selectedWorksetItem = WorksharingEnableViewModel.SelectedManagerTuple.Item2;

                            var _revitWorksets = WorksetManagerHelper.GetCurrentProjectWorksets(doc);
                            // Only items flagged AddWorksetToProjectWhenWorksharingEnabled are
                            // renamed, created or matched below; null items are dropped.
                            var _autoAddWorksets = _selectedSet?.Worksets?.Where(x => x?.AddWorksetToProjectWhenWorksharingEnabled == true)?.ToList();

                            // This branch needs one item with both IsDefault and
                            // RenameSharedLevelsAndGrids. For example, an item "Arch" with both
                            // flags gives one rename to "Arch" here, while "Arch" as default plus
                            // "Levels" for shared levels takes the else branch and gives two
                            // renames.
                            var _defaultWorkset = _autoAddWorksets?.Where(x => x?.IsDefault == true && x?.RenameSharedLevelsAndGrids == true)?.FirstOrDefault();

                            Workset _activeWorkset = null;

                            if (_defaultWorkset != null)
                            {
                                var _revitDefaultWorkset = _revitWorksets?.Where(x => x.IsDefaultWorkset)?.FirstOrDefault();
                                var _revitNormalWorkset = _revitWorksets.Where(x => x.IsDefaultWorkset == false).FirstOrDefault();

                                // The helper is given Revit's default workset and the first
                                // non-default workset from the list fetched above, before the
                                // rename runs.
                                WorksetManagerHelper.MoveElementsToRevitDefaultWorkset_WithoutTransaction(doc, _revitDefaultWorkset, _revitNormalWorkset);

                                string _defaultWorksetNameFromProjectsSet = _autoAddWorksets?.Where(x => x?.IsDefault == true)?.FirstOrDefault()?.WorksetName;
                                // The last argument is true for the default-workset rename and
                                // false for the shared-levels rename in the else branch.
                                WorksetManagerHelper.RenameRevitWorkset_WithAndWithoutTransaction(doc, _revitWorksets, null, _defaultWorksetNameFromProjectsSet, false, true);
                            }
                            else
                            {
                                //Set to "Project Settings" if workset is not assigned to the assigned set
                                string _defaultWorksetNameFromProjectsSet = _autoAddWorksets?.Where(x => x?.IsDefault == true)?.FirstOrDefault()?.WorksetName;

                                // Each rename runs only when the set actually names a workset for
                                // that role; blank names leave the project's workset names
                                // unchanged.
                                if (string.IsNullOrWhiteSpace(_defaultWorksetNameFromProjectsSet) == false)
                                {
                                    var ss = WorksetManagerHelper.RenameRevitWorkset_WithAndWithoutTransaction(doc, _revitWorksets, null, _defaultWorksetNameFromProjectsSet, false, true);
                                }

                                string _sharedLevelWorksetName = _autoAddWorksets?.Where(x => x?.RenameSharedLevelsAndGrids == true)?.FirstOrDefault()?.WorksetName;

                                if (string.IsNullOrWhiteSpace(_sharedLevelWorksetName) == false)
                                {
                                    var ss = WorksetManagerHelper.RenameRevitWorkset_WithAndWithoutTransaction(doc, _revitWorksets, null, _sharedLevelWorksetName, false, false);
                                }
                            }

                            foreach (var worksetItem in _autoAddWorksets)
                            {
                                // An exact name match comes first, then a case-insensitive
                                // fallback, so a project workset "walls" counts as the set's
                                // "Walls" and no second workset that differs only by case is
                                // created.
                                var _projectWorkset = _revitWorksets.FirstOrDefault(x => string.Equals(x.Name, worksetItem.WorksetName));

                                if (_projectWorkset == null)
                                {
                                    _projectWorkset = _revitWorksets.FirstOrDefault(x => string.Equals(x.Name, worksetItem.WorksetName, StringComparison.CurrentCultureIgnoreCase));
                                }

                                if (_projectWorkset == null)
                                {
                                    var newWorkset = Workset.Create(doc, worksetItem.WorksetName);

                                    // The selected item is compared without regard to case; when
                                    // several items match, the last one in the loop becomes the
                                    // active workset.
                                    if(string.Equals(_selectedWorksetItem.WorksetName, worksetItem.WorksetName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        _activeWorkset = newWorkset;
                                    }
                                }
                                else
                                {
                                    if (string.Equals(_selectedWorksetItem.WorksetName, worksetItem.WorksetName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        _activeWorkset = _projectWorkset;
                                    }
                                }
                            }
                            
                            //Assign Last used set for the active Set
                            WorksetManagerHelper.SaveSetInfoToProject(doc, _selectedSet);

                            //Setting active workset not directly related to Worksharing enable feature
                            if (_activeWorkset != null)
                                doc.GetWorksetTable().SetActiveWorksetId(_activeWorkset.Id);

                            var resultMessages = new StringBuilder();
                            // The rule pass runs only when the user asked for it, and it runs
                            // inside the still-open transaction.
                            if (WorksharingEnableViewModel.RunRules && doc != null)
                            {
                                var sw = System.Diagnostics.Stopwatch.StartNew();
                                sw.Start();

                                //Show Window
                                string initialWorksetRulesMessage = "Initializing worksets";
                                // Sets up a progress dialog on a 0–100 scale; the second bar is
                                // switched on so each workset's element moves can report their own
                                // progress.
                                var _windowViewModel = ProgressViewHelper.SetupNewProgressDialog(null, "Guardian", initialWorksetRulesMessage, 100, null, true, false, null, false);
                                _windowViewModel.ProgressViewModel.ShowDoubleProgressBar = true;

                                List<DisplayElement> moveElements = null;
                                try
                                {
                                    // The worksets are fetched again so that worksets created in
                                    // the loop above can be found as rule targets.
                                    _revitWorksets = WorksetManagerHelper.GetCurrentProjectWorksets(doc);

                                    // Only auto-add items that have rules are run, ordered by
                                    // name, so progress steps through worksets alphabetically.
                                    var orderedWorksetItems = _selectedSet.Worksets?.Where(x => x?.AddWorksetToProjectWhenWorksharingEnabled == true && x?.WorksetRules?.Any() == true).OrderBy(x => x.WorksetName);

                                    if (_revitWorksets?.Any() == true && orderedWorksetItems?.Any() == true)
                                    {
                                        var _allProjectCategories = Soap.WorksetManager.Helpers.CategoryRuleHelper.GetCategories(doc);
                                        // Elements checked out by other users are skipped, so the
                                        // rules only move elements this session can edit.
                                        var _elementStore = Soap.LoadIntersepter.RevitKnowledgebase.ElementStore.GetProjectElementsForWorksetManager(doc)
                                                                                 .Where(x => !RevitUtils.IsCheckedoutByOthers(doc, x.Id));

                                        var _allParameterRules = orderedWorksetItems?.SelectMany(x => x.WorksetRules)?.Where(x => x?.ParameterRules?.Any() == true)?.SelectMany(x => x.ParameterRules);

                                        // Every parameter rule across all the ordered worksets is
                                        // prepared in one call before any evaluation starts.
                                        WorksetManagerHelper.EnsureGuardainParameterTypeInParameterRule(doc, _allParameterRules, true);

                                        //--------------------------------- Executing Worksets

                                        moveElements = new List<DisplayElement>();

                                        // Progress is 1-based, so with 3 worksets the dialog shows
                                        // 1 of 3, 2 of 3, 3 of 3.
                                        int count = orderedWorksetItems.Count();
                                        int current = 0;
                                        foreach (var worksetItem in orderedWorksetItems)
                                        {
                                            current += 1;

                                            _windowViewModel.SetProgress(Soap.Properties.Resources.WorksetManager_Running_workset_rules, "Workset " + worksetItem.WorksetName, current, count);

                                            var foundElements = WorksetManagerHelper.EvaluateElementsManually(worksetItem?.WorksetRules, _allProjectCategories, _elementStore, doc);

                                            if (foundElements?.Any() == true)
                                            {
                                                // Uses the same lookup as above, exact name first
                                                // and then ignoring case; a workset whose name finds
                                                // no project workset is skipped even if elements
                                                // matched.
                                                var targetWorkset = _revitWorksets.Where(x => string.Equals(x.Name, worksetItem.WorksetName)).FirstOrDefault();

                                                if (targetWorkset == null)
                                                    targetWorkset = _revitWorksets.Where(x => string.Equals(x.Name, worksetItem.WorksetName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                                                if (targetWorkset != null)
                                                {
                                                    // Each moved element returned here is added to the
                                                    // list that feeds the report.
                                                    var _nextResult = ExecuteRuleHelper.SetAndFetchElementWorkset_WithoutTransaction(foundElements, targetWorkset, _windowViewModel);

                                                    if (_nextResult?.Any() == true)
                                                    {
                                                        moveElements.AddRange(_nextResult);
                                                    }
                                                }
                                            }
                                            // Resets the second progress bar to 0 of 100 before
                                            // the next workset starts.
                                            _windowViewModel.SetProgress(null, null, null, null, "", 0, 100);
                                        }
                                    }
                                }
                                finally
                                {
                                    // The finally closes the dialog and shows the report even if a
                                    // rule step throws; the exception then reaches the catch
                                    // below, which rolls back the moves.
                                    _windowViewModel.ProgressViewModel.SetProcessSuccessFullyFinished();
                                    WorksetManagerHelper.ShowWorksetRulesReportView(doc, moveElements);
                                }
                                
                                sw?.Stop();
                            }
                            // The commit comes only after the rule pass, so rule moves and workset
                            // setup are saved or lost together.
                            transaction.Commit();

                            string finalMessage = Convert.ToString(resultMessages);

                            // The message dialog is shown only when there is some non-blank text.
                            if (string.IsNullOrWhiteSpace(finalMessage) == false)
                            {
                                var _processedElementMessageDialog = new ProcessedElementMessageDialog(null, finalMessage);

                                _processedElementMessageDialog.ShowDialog();
                            }
                        }
                        catch (Exception e)
                        {
                            // Logs with the document's properties, shows an error dialog, and then
                            // rolls back the whole transaction.
                            DiagnosticLogging.Instance.LogException(e, PropertyContainer.Create().CollectDocumentProperties(doc));

                            StringUtils.ShowGuardianExceptionDialog(e, doc);

                            transaction.RollBack();
                        }
                    }

                    // Cleared after success or rollback, so the next time the event is raised the
                    // same set is not applied again.
                    WorksharingEnableViewModel.SelectedManagerTuple = null;
                    WorksharingEnableViewModel.RunRules = false;
                }
            }
            catch (Exception ex)
            {
                // Errors outside the transaction, such as in the guard checks, are only logged and
                // are not shown to the user.
                DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + ex.AllDetails(); }, () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => { return "Exiting - AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler.Execute()"; }, () => ot);
                }
            }
        }

        /// <summary>
        /// Revit uses this name to identify the external event.
        /// </summary>
        public string GetName()
        {
            return "Enabled worksharing and assigning/adding set and workset";
        }
    }
}
